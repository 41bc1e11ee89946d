// Stand-in for the customer-support service, which can't be had here: SendExceptionReport writes
// the report to the trace listeners instead of sending it.
using System;
using System.Diagnostics;
using DataObject;

namespace Common
{
    /// <summary>
    /// Hands reports of unexpected errors to customer support.
    /// </summary>
    public static class CustomerSupportManager
    {
        /// <summary>
        /// Reports the exception, with the customer's address and the caller's data, to the trace
        /// listeners that the desktop program set up for support; nothing is sent when the
        /// customer chose not to send error reports.
        /// </summary>
        public static void SendExceptionReport(string customerEmailAddress, Exception exception, SendErrorReportsToCSEnum sendOption, string userData)
        {
            if (sendOption == SendErrorReportsToCSEnum.eDoNotSend)
            {
                return;
            }

            Trace.TraceError("Error report from {0}: {1}{2}{3}", customerEmailAddress, exception,
                Environment.NewLine, userData);
        }
    }
}

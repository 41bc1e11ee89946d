/*
 * Static exception handling entry point for the database layer. HandleException drops the call
 * while another one is in progress or shutdown has begun, then shows a message when appropriate,
 * logs through LogManager and, outside debug mode, may send a report to customer support. Reports
 * are rate-limited per exception message using a static dictionary of ExceptionDataObject
 * counters. DbManager and LogManager are static and set by callers; without DbManager the send
 * option falls back to eDoNotSend.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using Common;
using DataObject;
using System.Diagnostics;
using Debug = System.Diagnostics.Debug;

namespace DatabaseManager.Helper
{
    public class WLExceptionHandler
    {

        /// <summary>
        /// Keyed by message text, so different exceptions with the same message share one counter;
        /// entries are never removed.
        /// </summary>
        private static readonly Dictionary<string, ExceptionDataObject> mapOfExceptionMessageToItsDataObject = new Dictionary<string, ExceptionDataObject>();
        public static BaseSQLServerDatabaseManagerType DbManager { get; set; }
        public static LogManagerType LogManager { get; set; }

        /// <summary>
        /// Reentry guard: an exception raised while handling another one is ignored instead of
        /// recursing.
        /// </summary>
        private static bool _inExceptionHandler { get; set; }
        private static WLExceptionHandler _wlExceptionHandler;
        private WLExceptionHandler() { }

        /// <summary>
        /// Lazily creates the single instance; there is no locking around the null check.
        /// </summary>
        public static WLExceptionHandler GetInstance()
        {
            if(_wlExceptionHandler == null)
            {
                _wlExceptionHandler = new WLExceptionHandler();
            }
            return _wlExceptionHandler;
        }


        public static bool HandleException(Exception exception, IProgressMessageHandler progressMessageHandler, string userData = null)
        {
            // Returns false when skipped and true otherwise, even if the handling inside failed.
            if (_inExceptionHandler) { return false; }
            if (GlobalData.MainWindowViewModel.ShutdownInitiated) { return false; }
            _inExceptionHandler = true;
            try
            {
                HandleExceptionInCurrentThread(exception, progressMessageHandler, userData);
            }
            catch(Exception ) { }
            finally
            {
                // Cleared in finally so a failure cannot leave the handler blocked for later
                // calls.
                _inExceptionHandler = false;
            }
            return true;
        }

        private const int MAX_RECURRENCE_PER_MINUTE = 10;


        private static void HandleExceptionInCurrentThread(Exception exception, IProgressMessageHandler _progressMessageHandler, string userData = null)
        {
            try
            {
                if (_progressMessageHandler != null)
                {
                    bool showMessage = false;
                    // Outside debug mode the user sees only messages whose text contains one of
                    // these phrases; the match is on the message text, not the exception type.
                    if (GlobalData.MainWindowViewModel.IsDebugModeEnabled)
                    {
                        showMessage = true;
                    }
                    else if (exception.Message.Contains("OutOfMemoryException") || exception.Message.Contains("Auth token") || exception.Message.Contains("Authentication failed"))
                    {
                        showMessage = true;
                    }

                    if (showMessage)
                    {
                        _progressMessageHandler.ShowProgressMessage(new ErrorMessageType("An unexpected error occurred. Message: " + exception.Message));
                    }
                }

                // Logging sits inside the try, so a logging failure is swallowed and reporting
                // still runs in the finally.
                LogManagerType.LogException(LogManager, exception);
            }
            catch (Exception) { }
            finally
            {
                // In finally so a report is still considered when showing the message or logging
                // threw.
                if (!GlobalData.MainWindowViewModel.IsDebugModeEnabled &&
                    ShouldSendToCustomerSupport(exception))
                {
                    SendErrorReportsToCSEnum sendErrorReportsToCSEnum = SendErrorReportsToCSEnum.eDoNotSend;
                    if (DbManager != null)
                    {
                        // The user's stored option is passed along, and SendExceptionReport gets
                        // it even when it is eDoNotSend.
                        sendErrorReportsToCSEnum = DbManager.GetSendErrorReportsToCSOption();
                    }

                    CustomerSupportManager.SendExceptionReport(GlobalData.MainWindowViewModel.CustomerEmailAddress, exception, sendErrorReportsToCSEnum, userData);
                }
            }
        }

        private static bool ShouldSendToCustomerSupport(Exception exception)
        {
            // The first time a message is seen it is always reported, and the new object's own
            // initial time and count start its window.
            if(!mapOfExceptionMessageToItsDataObject.ContainsKey(exception.Message))
            {
                ExceptionDataObject exceptionDataObject1 = new ExceptionDataObject();
                mapOfExceptionMessageToItsDataObject.Add(exception.Message, exceptionDataObject1);
                return true;
            }
            ExceptionDataObject exceptionDataObject = mapOfExceptionMessageToItsDataObject[exception.Message];
            // A call more than a minute after the window start begins a new window with count 1;
            // otherwise the count grows.
            if ((DateTime.UtcNow - exceptionDataObject.TimeOfFirstOccurrence).TotalMinutes > 1)
            {
                exceptionDataObject.RecurrenceCount = 1;
                exceptionDataObject.TimeOfFirstOccurrence = DateTime.UtcNow;
            } else
            {
                exceptionDataObject.RecurrenceCount += 1;
            }
            // Once the count exceeds 10 within a window, reports for that message stop until a new
            // window begins.
            return (exceptionDataObject.RecurrenceCount <= MAX_RECURRENCE_PER_MINUTE);
        }


        private static void HandleInvalidAuthToken(IProgressMessageHandler _progressMessageHandler)
        {
            if (_progressMessageHandler != null)
            {
                _progressMessageHandler.ShowProgressMessage(new ErrorMessageType(
                    "An error occurred indicating that you need to re-authenticate your eBay Seller account."));
            }
        }
    }
}

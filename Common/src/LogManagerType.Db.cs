/*
 * Adds logging helpers: an exception is written as its ToString text under the Exception category,
 * and the static forms do nothing when given a null log manager.
 */
using System;

namespace Common
{
    public partial class LogManagerType
    {
        public void LogException(Exception exception)
        {
            WriteLine(LogCategory.Exception, exception?.ToString());
        }

        public static void LogPerformance(LogManagerType logManager, string message)
        {
            logManager?.LogPerformance(message);
        }

        public static void LogError(LogManagerType logManager, string message)
        {
            logManager?.WriteLine(LogCategory.Error, message);
        }
    }
}

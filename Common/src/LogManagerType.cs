using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Common
{
    /// <summary>
    /// The kinds of log line; LogConfigType.EnabledCategories tells which are written.
    /// </summary>
    public enum LogCategory
    {
        Debug,
        API,
        Performance,
        Error,
        Exception
    }

    /// <summary>
    /// Where the log goes and what it holds. The XML logs of the API calls are written to their own
    /// files in the log file's folder.
    /// </summary>
    public class LogConfigType
    {
        public string LogFileName { get; set; }

        public List<LogCategory> EnabledCategories { get; set; } = new List<LogCategory>();
    }

    /// <summary>
    /// Writes the log. The parts reach it in two forms: the instance methods, and static methods
    /// taking the log manager as their first argument, which do nothing when it is null.
    /// </summary>
    public partial class LogManagerType
    {
        private static readonly object _fileLock = new object();

        public LogManagerType(LogConfigType logConfig)
        {
            LogConfig = logConfig;
        }

        public LogConfigType LogConfig { get; }

        public bool IsEnabled(LogCategory category)
        {
            return LogConfig != null && !string.IsNullOrWhiteSpace(LogConfig.LogFileName) && LogConfig.EnabledCategories.Contains(category);
        }

        public void LogDebug(string message)
        {
            WriteLine(LogCategory.Debug, message);
        }

        public void LogAPICalls(string message)
        {
            WriteLine(LogCategory.API, message);
        }

        public void LogPerformance(string message)
        {
            WriteLine(LogCategory.Performance, message);
        }

        /// <summary>
        /// Appends the request or response as XML to the file that GetXMLLogFileName gave, followed
        /// by the error text when there is one. An empty file name means that API logging is off.
        /// </summary>
        public void LogApiCallAsXML<T>(T apiObject, string xmlLogFileName, string errorMessage = null)
        {
            if (string.IsNullOrEmpty(xmlLogFileName) || apiObject == null || !IsEnabled(LogCategory.API))
            {
                return;
            }

            using (var writer = new StringWriter())
            {
                new XmlSerializer(apiObject.GetType()).Serialize(writer, apiObject);
                writer.WriteLine();
                if (errorMessage != null)
                {
                    writer.WriteLine("Error: " + errorMessage);
                }

                lock (_fileLock)
                {
                    File.AppendAllText(xmlLogFileName, writer.ToString());
                }
            }
        }

        public static void LogDebug(LogManagerType logManager, string message)
        {
            logManager?.LogDebug(message);
        }

        public static void LogAPICalls(LogManagerType logManager, string message)
        {
            logManager?.LogAPICalls(message);
        }

        public static void LogApiCallAsXML<T>(LogManagerType logManager, T apiObject, string xmlLogFileName, string errorMessage = null)
        {
            logManager?.LogApiCallAsXML(apiObject, xmlLogFileName, errorMessage);
        }

        public static void LogException(LogManagerType logManager, string message)
        {
            logManager?.WriteLine(LogCategory.Exception, message);
        }

        public static void LogException(LogManagerType logManager, Exception exception)
        {
            logManager?.WriteLine(LogCategory.Exception, exception?.ToString());
        }

        /// <summary>
        /// Appends one line, stamped with the UTC time and the category, when the category is
        /// enabled.
        /// </summary>
        private void WriteLine(LogCategory category, string message)
        {
            if (!IsEnabled(category))
            {
                return;
            }

            string line = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + category + "] " + message + Environment.NewLine;
            lock (_fileLock)
            {
                File.AppendAllText(LogConfig.LogFileName, line);
            }
        }
    }
}

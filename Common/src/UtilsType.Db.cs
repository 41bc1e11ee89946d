using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

namespace Common
{
    public static partial class UtilsType
    {
        /// <summary>
        /// Separators that the listing builders put between values.
        /// </summary>
        public const string Comma = ",";
        public const string DoubleVerticalBars = "||";
        public const string EqualityOperator = "=";

        /// <summary>
        /// Joins the values' text with the separator: {1, 2} gives "1,2", or "'1','2'" when
        /// quoted (a quote inside a value is doubled, as SQL wants it).
        /// </summary>
        /// <returns>an empty string for a null or empty collection</returns>
        public static string CollectionToCSV<T>(this IEnumerable<T> collection, bool addQuotes = false, string separator = ",")
        {
            if (collection == null)
            {
                return string.Empty;
            }

            return string.Join(separator, collection.Select(value =>
                addQuotes ? "'" + Convert.ToString(value).Replace("'", "''") + "'" : Convert.ToString(value)));
        }

        /// <summary>
        /// Lets the current thread's dispatcher run the work queued on it, so that a window
        /// repaints (a progress message shows) while a long job holds the thread.
        /// </summary>
        /// <param name="includeBackgroundWork">also runs the work queued at background priority</param>
        public static void DoEvents(bool includeBackgroundWork)
        {
            DispatcherFrame frame = new DispatcherFrame();
            DispatcherPriority priority = includeBackgroundWork ? DispatcherPriority.Background : DispatcherPriority.Render;
            Dispatcher.CurrentDispatcher.BeginInvoke(priority, new Action(() => frame.Continue = false));
            Dispatcher.PushFrame(frame);
        }
    }
}

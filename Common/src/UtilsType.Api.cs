using System.Collections.Generic;
using System.Linq;

namespace Common
{
    public static partial class UtilsType
    {
        /// <summary>
        /// Joins the values with the separator: {"a", "b"} gives "a,b", or "'a','b'" when quoted
        /// (a quote inside a value is doubled, as SQL wants it).
        /// </summary>
        /// <param name="values">the values; null gives an empty string</param>
        /// <param name="addQuotes">wraps each value in single quotes</param>
        /// <param name="skipBlankValues">leaves out null, empty and white-space values</param>
        /// <param name="separator">put between the values</param>
        public static string StringArrayToCSV(string[] values, bool addQuotes = false, bool skipBlankValues = false, string separator = ",")
        {
            if (values == null)
            {
                return string.Empty;
            }

            IEnumerable<string> selected = skipBlankValues ? values.Where(value => !string.IsNullOrWhiteSpace(value)) : values;
            return selected.CollectionToCSV(addQuotes, separator);
        }

        /// <summary>
        /// Joins the values with commas, as StringArrayToCSV does.
        /// </summary>
        public static string StringCollectionToCSV(IList<string> values, bool addQuotes = false)
        {
            return values.CollectionToCSV(addQuotes);
        }
    }
}

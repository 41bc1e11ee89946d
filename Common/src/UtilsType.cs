using System.Linq;
using Newtonsoft.Json.Linq;

namespace Common
{
    /// <summary>
    /// Small helpers shared by the parts.
    /// </summary>
    public static partial class UtilsType
    {
        /// <summary>
        /// Joins the values of a JSON array with commas, in their order: [3,"a"] gives "3,a".
        /// </summary>
        /// <returns>null for a null array</returns>
        public static string FlattenToCSV(this JArray array)
        {
            if (array == null)
                return null;

            return string.Join(",", array.Select(token => (string)token));
        }
    }
}

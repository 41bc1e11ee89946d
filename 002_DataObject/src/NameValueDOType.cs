using Common.DataObject;
using System.Collections.Generic;

namespace DataObject
{
    /// <summary>
    /// Class NameValueDOType.
    /// </summary>
    public class NameValueDOType : BaseDOType, IComparer<NameValueDOType>
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value { get; set; }

        /// <summary>
        /// Compares two instances by name.
        /// </summary>
        /// <param name="x">The first instance.</param>
        /// <param name="y">The second instance.</param>
        /// <returns>The result of comparing the names.</returns>
        public int Compare(NameValueDOType x, NameValueDOType y)
        {
            // Throws if x, y or x.Name is null; y.Name being null sorts x after it. Uses
            // culture-aware comparison, so the order can change with the current culture.
            return x.Name.CompareTo(y.Name);
        }
    }
}

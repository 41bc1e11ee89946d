using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Common
{
    /// <summary>
    /// An ObservableCollection that the data objects create through a factory and can fill in one call.
    /// </summary>
    /// <typeparam name="T">The type of the items.</typeparam>
    public class MyObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Creates an empty collection.
        /// </summary>
        public static MyObservableCollection<T> CreateObservableCollection()
        {
            return new MyObservableCollection<T>();
        }

        /// <summary>
        /// Creates a collection holding the given items, in their order.
        /// </summary>
        public static MyObservableCollection<T> CreateObservableCollection(IEnumerable<T> items)
        {
            var collection = new MyObservableCollection<T>();
            collection.AddRange(items);
            return collection;
        }

        /// <summary>
        /// Adds the given items at the end, in their order.
        /// </summary>
        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }
    }
}

/*
 * Copies any sequence, in enumeration order, into a new ObservableCollection that can raise change
 * notices.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MemberShip.Extensions
{
    public static class IEnumerableExtensions
    {
        /// <summary>
        /// IEnumerable to ObservableCollection Convert Extension
        /// </summary>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            ObservableCollection<T> observableCollection = new ObservableCollection<T>();

            // Enumerates source once; a null source throws here and an empty one gives an empty
            // collection.
            foreach (T t in source)
            {
                observableCollection.Add(t);
            }

            return observableCollection;
        }
    }
}

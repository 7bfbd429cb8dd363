namespace Welletec.Collections
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Provides counting access to enumerated items.
    /// </summary>
    /// <typeparam name="T">A type of elements in the collection.</typeparam>
    public class Enumeration<T> : IEnumeration<T>
    {
        #region Fields

        private readonly T[] _Items;

        #endregion

        #region Construction and destruction

        /// <summary>
        /// Creates <see cref="Enumeration{T}"/> from <see cref="IEnumerable{T}"/>.
        /// </summary>
        public Enumeration(IEnumerable<T> items)
        {
            // A snapshot of the sequence. A null sequence gives an empty enumeration, and later
            // changes to the source are not seen.
            _Items = items is null ? new T[0] : items.ToArray();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Number of items in the enumeration.
        /// </summary>
        public int Count
        {
            get
            {
                return _Items.Length;
            }
        }

        /// <summary>
        /// Gets item with the specified index.
        /// </summary>
        /// <param name="index">An item's index.</param>
        /// <returns>The item.</returns>
        public T this[int index]
        {
            get
            {
                // Throws IndexOutOfRangeException for an index outside 0..Count-1.
                return _Items[index];
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Checks if collection contains specified item.
        /// </summary>
        /// <param name="item">Item to check for containment.</param>
        /// <returns>Returns true if collection contains the specified item; otherwise false</returns>
        public bool Contains(T item)
        {
            return IndexOf(item) != -1;
        }

        /// <summary>
        /// Returns enumerator for collection.
        /// </summary>
        /// <returns>Collection's enumerator.</returns>
        public IEnumerator<T> GetEnumerator()
        {
            return _Items.AsEnumerable().GetEnumerator();
        }

        /// <summary>
        /// Gets index of the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>Index of the item in the collection.</returns>
        public int IndexOf(T item)
        {
            // Uses the default equality of the element type and returns -1 when the item is not
            // found.
            return System.Array.IndexOf(_Items, item);
        }

        #region Auxilliary

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _Items.GetEnumerator();
        }

        #endregion

        #endregion
    }
}

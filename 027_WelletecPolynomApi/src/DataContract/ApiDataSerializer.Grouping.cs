namespace Welletec.Polynom.Api.DataContract
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Api dataobjects serializer.
    /// </summary>
    public static partial class ApiDataSerializer
    {
        #region Classes
        /// <summary>
        /// Grouping class for API.
        /// </summary>
        /// <typeparam name="TKey"> Key type. </typeparam>
        /// <typeparam name="TElement"> Element type. </typeparam>
        public class Grouping<TKey, TElement> : IGrouping<TKey, TElement>
        {
            /// <summary>
            /// Held as given by the first constructor, so a lazy sequence is enumerated again on
            /// each use.
            /// </summary>
            private readonly IEnumerable<TElement> _elements;

            /// <summary>
            /// Initializes a new instance of the <see cref="Grouping{TKey,TElement}" /> class.
            /// </summary>
            /// <param name="key"> Grouping key. </param>
            /// <param name="elements"> Grouping elements. </param>
            public Grouping(TKey key, IEnumerable<TElement> elements)
            {
                Key = key;
                _elements = elements;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="Grouping{TKey,TElement}" /> class.
            /// </summary>
            /// <param name="grouping"> IGrouping object. </param>
            /// <exception cref="System.ArgumentNullException">grouping</exception>
            public Grouping(IGrouping<TKey, TElement> grouping)
            {
                if (grouping == null)
                {
                    throw new ArgumentNullException(nameof(grouping));
                }

                Key = grouping.Key;
                // The elements are copied so the grouping no longer depends on the source being
                // enumerated again.
                _elements = grouping.ToList();
            }

            #region IGrouping<TKey, TValue>
            /// <summary>
            /// Gets the key of the IGrouping&lt;TKey, TElement&gt;.
            /// </summary>
            public TKey Key { get; }

            /// <summary>
            /// Returns an enumerator that iterates through the collection.
            /// </summary>
            /// <returns>
            /// A <see cref="T:System.Collections.Generic.IEnumerator`1" /> that can be used to iterate through the collection.
            /// </returns>
            public IEnumerator<TElement> GetEnumerator()
            {
                return _elements.GetEnumerator();
            }

            /// <summary>
            /// Returns an enumerator that iterates through a collection.
            /// </summary>
            /// <returns>
            /// An <see cref="T:System.Collections.IEnumerator" /> object that can be used to iterate through the collection.
            /// </returns>
            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
            #endregion
        }
        #endregion
    }
}

/*
 * Builds equality comparers for two- and three-element Tuple and ValueTuple types from one
 * comparer per element. Equals checks elements in order and stops at the first mismatch.
 * GetHashCode passes each element's hash, taken from the same comparer, to HashCodeCombiner, so
 * tuples the element comparers call equal hash alike. The static Create methods let type arguments
 * be inferred from the comparers, which a constructor call cannot do.
 */
using System;
using System.Collections.Generic;

namespace Welletec.Plm.Common
{
    public static class TupleComparer
    {
        /// <summary>
        /// E.g. Create(StringComparer.OrdinalIgnoreCase, EqualityComparer&lt;int&gt;.Default) makes
        /// Tuple("A", 1) and Tuple("a", 1) one key in a Dictionary or HashSet.
        /// </summary>
        public static IEqualityComparer<Tuple<T1, T2>> Create<T1, T2>(IEqualityComparer<T1> comparer1, IEqualityComparer<T2> comparer2)
        {
            return new TupleComparer<T1, T2>(comparer1, comparer2);
        }

        public static IEqualityComparer<Tuple<T1, T2, T3>> Create<T1, T2, T3>(IEqualityComparer<T1> comparer1, IEqualityComparer<T2> comparer2,
            IEqualityComparer<T3> comparer3)
        {
            return new TupleComparer<T1, T2, T3>(comparer1, comparer2, comparer3);
        }
    }

    public static class ValueTupleComparer
    {
        /// <summary>
        /// Value tuples are matched by position only; element names are not part of the type and
        /// play no role.
        /// </summary>
        public static IEqualityComparer<(T1, T2)> Create<T1, T2>(IEqualityComparer<T1> comparer1, IEqualityComparer<T2> comparer2)
        {
            return new ValueTupleComparer<T1, T2>(comparer1, comparer2);
        }

        public static IEqualityComparer<(T1, T2, T3)> Create<T1, T2, T3>(IEqualityComparer<T1> comparer1, IEqualityComparer<T2> comparer2,
            IEqualityComparer<T3> comparer3)
        {
            return new ValueTupleComparer<T1, T2, T3>(comparer1, comparer2, comparer3);
        }
    }

    public class TupleComparer<T1, T2> : IEqualityComparer<Tuple<T1, T2>>
    {
        /// <summary>
        /// Both comparers must be non-null; nothing checks them, and every Equals and GetHashCode
        /// call uses them.
        /// </summary>
        private readonly IEqualityComparer<T1> _comparer1;
        private readonly IEqualityComparer<T2> _comparer2;

        public TupleComparer(IEqualityComparer<T1> comparer1, IEqualityComparer<T2> comparer2)
        {
            _comparer1 = comparer1;
            _comparer2 = comparer2;
        }

        /// <summary>
        /// Both tuples must be non-null, since Item1 is read without a check.
        /// </summary>
        public bool Equals(Tuple<T1, T2> x, Tuple<T1, T2> y) => _comparer1.Equals(x.Item1, y.Item1) && _comparer2.Equals(x.Item2, y.Item2);

        public int GetHashCode(Tuple<T1, T2> obj) => HashCodeCombiner.Combine(_comparer1.GetHashCode(obj.Item1), _comparer2.GetHashCode(obj.Item2));
    }

    /// <summary>
    /// Same pattern as the two-element form; all three elements must match for equality.
    /// </summary>
    public class TupleComparer<T1, T2, T3> : IEqualityComparer<Tuple<T1, T2, T3>>
    {
        private readonly IEqualityComparer<T1> _comparer1;
        private readonly IEqualityComparer<T2> _comparer2;
        private readonly IEqualityComparer<T3> _comparer3;

        public TupleComparer(IEqualityComparer<T1> comparer1, IEqualityComparer<T2> comparer2,
            IEqualityComparer<T3> comparer3)
        {
            _comparer1 = comparer1;
            _comparer2 = comparer2;
            _comparer3 = comparer3;
        }

        public bool Equals(Tuple<T1, T2, T3> x, Tuple<T1, T2, T3> y) => 
            _comparer1.Equals(x.Item1, y.Item1) && 
            _comparer2.Equals(x.Item2, y.Item2) && 
            _comparer3.Equals(x.Item3, y.Item3);

        public int GetHashCode(Tuple<T1, T2, T3> obj) => 
            HashCodeCombiner.Combine(
                _comparer1.GetHashCode(obj.Item1), 
                _comparer2.GetHashCode(obj.Item2), 
                _comparer3.GetHashCode(obj.Item3));
    }

    public class ValueTupleComparer<T1, T2> : IEqualityComparer<(T1, T2)>
    {
        private readonly IEqualityComparer<T1> _comparer1;
        private readonly IEqualityComparer<T2> _comparer2;

        public ValueTupleComparer(IEqualityComparer<T1> comparer1, IEqualityComparer<T2> comparer2)
        {
            _comparer1 = comparer1;
            _comparer2 = comparer2;
        }

        /// <summary>
        /// Value tuples are structs, so no null tuple arrives here, though null elements are still
        /// passed on to the element comparers.
        /// </summary>
        public bool Equals((T1, T2) x, (T1, T2) y) => _comparer1.Equals(x.Item1, y.Item1) && _comparer2.Equals(x.Item2, y.Item2);

        public int GetHashCode((T1, T2) obj) => HashCodeCombiner.Combine(_comparer1.GetHashCode(obj.Item1), _comparer2.GetHashCode(obj.Item2));
    }

    public class ValueTupleComparer<T1, T2, T3> : IEqualityComparer<(T1, T2, T3)>
    {
        private readonly IEqualityComparer<T1> _comparer1;
        private readonly IEqualityComparer<T2> _comparer2;
        private readonly IEqualityComparer<T3> _comparer3;

        public ValueTupleComparer(IEqualityComparer<T1> comparer1, IEqualityComparer<T2> comparer2,
            IEqualityComparer<T3> comparer3)
        {
            _comparer1 = comparer1;
            _comparer2 = comparer2;
            _comparer3 = comparer3;
        }

        public bool Equals((T1, T2, T3) x, (T1, T2, T3) y) =>
            _comparer1.Equals(x.Item1, y.Item1) &&
            _comparer2.Equals(x.Item2, y.Item2) &&
            _comparer3.Equals(x.Item3, y.Item3);

        /// <summary>
        /// Uses the same comparer per element as Equals, so equal tuples always give the same
        /// combined hash.
        /// </summary>
        public int GetHashCode((T1, T2, T3) obj) =>
            HashCodeCombiner.Combine(
                _comparer1.GetHashCode(obj.Item1),
                _comparer2.GetHashCode(obj.Item2),
                _comparer3.GetHashCode(obj.Item3));
    }
}

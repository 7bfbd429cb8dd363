/*
 * Stores the conditions of a single join. A JoinConditionCollection is created by a Join, and each
 * Add wraps the joined member, comparison method and optional key member in a JoinCondition that
 * points back to that join. Conditions are kept in insertion order and duplicates are not
 * filtered.
 */
using System.Collections;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Search.Join
{
    internal class JoinCondition : IJoinCondition
    {
        public JoinCondition(Join owner, IRunTimeClassifierMember joinedMember, ComparisonMethod comparisionMethod, IRunTimeClassifierMember member)
        {
            Owner = owner;
            JoinedMember = joinedMember;
            KeyMember = member;
            ComparisionMethod = comparisionMethod;
        }

        public IRunTimeClassifierMember JoinedMember { get; }
        public ComparisonMethod ComparisionMethod { get; }
        /// <summary>
        /// Null when the condition was added through the two-argument Add; unlike the other
        /// members, it stays settable after construction.
        /// </summary>
        public IRunTimeClassifierMember KeyMember { get; set; }

        internal IJoin Owner { get; }
    }

    internal class JoinConditionCollection : IJoinConditionCollection
    {
        private readonly Join _owner;
        private readonly List<IJoinCondition> _items = new List<IJoinCondition>();

        public JoinConditionCollection(Join owner)
        {
            _owner = owner;
        }


        public IJoin Owner => _owner;

        public int Count => _items.Count;
        /// <summary>
        /// Uses the list indexer directly, so an out-of-range index throws
        /// ArgumentOutOfRangeException, unlike the null-returning indexers of the join and order-by
        /// collections.
        /// </summary>
        public IJoinCondition this[int index] => _items[index];

        public IJoinCondition Add(IRunTimeClassifierMember joinedMember, ComparisonMethod comparisionMethod)
        {
            // Delegates to the full overload with a null key member.
            return Add(joinedMember, comparisionMethod, null);
        }

        public IJoinCondition Add(IRunTimeClassifierMember joinedMember, ComparisonMethod comparisionMethod, IRunTimeClassifierMember member)
        {
            JoinCondition joinCondition = new JoinCondition(_owner, joinedMember, comparisionMethod, member);
            _items.Add(joinCondition);
            return joinCondition;
        }

        public IEnumerator<IJoinCondition> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

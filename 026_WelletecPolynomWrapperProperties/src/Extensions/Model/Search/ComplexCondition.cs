/*
 * A search condition that joins its child conditions by intersection or union, and from its
 * enabled children it estimates a result count, yields scope items and filters given items.
 * Children are kept in Data.Conditions and reached through the Conditions collection member.
 * GetCount stores each estimate in ScopeTemporaryCacheInformation, and GetScopeItems and Contains
 * sort children by that estimate so the smallest scope comes first. IntersectionType picks the
 * joining mode and also decides how the main objects filter scope is applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search
{
    public class ComplexCondition : CustomCondition, IComplexCondition
    {
        public ComplexCondition(IComplexConditionData data, 
            IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, registry, subscriptionsManager)
        {
        }
        /// <summary>
        /// Every child gets the scope, disabled ones included, so one that is enabled later already
        /// has it.
        /// </summary>
        public override void SetIntersectScope(IPropertyOwnerScope intersectScope)
        {
            base.SetIntersectScope(intersectScope);
            foreach (ICustomCondition condition in Conditions)
                condition.SetIntersectScope(intersectScope);
        }
        /// <summary>
        /// Rebuilt on each access from the current Enabled flags.
        /// </summary>
        private IList<ICustomCondition> EnabledConditions => Conditions.Where(item => item.Enabled).ToArray();
        public IComplexConditionData Data => (IComplexConditionData)base.Data;

        public bool IntersectionType
        {
            get => Data.Intersection;
            set => Data.Intersection = value;
        }

        /// <summary>
        /// Passed by reference to EnsureStoredCollectionMember, which fills it for the wrapper over
        /// Data.Conditions.
        /// </summary>
        WeakReference<IStoredCollectionMember<ICustomCondition>> _conditionsMember = null;
        public IModelCollection<ICustomCondition> Conditions => MembersFactory.EnsureStoredCollectionMember<ICustomConditionData, ICustomCondition>(ref _conditionsMember, Data.Conditions, this, nameof(Conditions)).Collection;
        /// <summary>
        /// Add and remove work on the child's data object, not on the Conditions wrapper.
        /// </summary>
        public bool RemoveCondition(ICustomCondition condition) => Data.Conditions.Remove(condition.Data);
        public void AddCondition(ICustomCondition condition) => Data.Conditions.Add(condition.Data);

        public ILinkDefinitionEnd LinkDefinitionEnd => Registry.LinksPackageRegistry.ModelObjectsFactory.CreateLinkDefinitionEnd(Data.LinkDefinitionEnd);
        /// <summary>
        /// A deep copy in which each child is cloned persistently as well; LinkDefinitionEnd is not
        /// copied.
        /// </summary>
        public override ICustomCondition MakePersistentClone()
        {
            var copy = Registry.SearchPackageRegistry.CreateComplexCondition(CoreObjectStorageType.Persistent);
            copy.IntersectionType = IntersectionType;
            copy.Enabled = Enabled;
            foreach (var condition in Conditions)
            {
                var conditionCopy = condition.MakePersistentClone();
                copy.AddCondition(conditionCopy);
            }
            return copy;
        }

        public override int GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        { 
            // Cached per Identifier and owner type, so a child is worked out at most once per
            // cache instance.
            if (!scopeTemporaryCacheInformation.TryGetScopeCount<TPropertyOwner>(Identifier, out var count))
            {
                // With no enabled children the estimate is 0.
                if (EnabledConditions.Count == 0)
                    count = 0;
                else if (IntersectionType)
                { 
                    // Example: children with counts 10, 50 and 200 pass min 10, max 200 and n 3 to
                    // GetExpectedScopesIntersectionCount. For a union the largest child is used,
                    // so 10 and 50 give 50.
                    var minScopeCount = EnabledConditions.Min(t=> t.GetCount<TPropertyOwner>(scopeTemporaryCacheInformation));
                    var maxScopeCount = EnabledConditions.Max(t => t.GetCount<TPropertyOwner>(scopeTemporaryCacheInformation));
                    
                    count = IntersectPropertyOwnerScope.GetExpectedScopesIntersectionCount(minScopeCount, maxScopeCount, EnabledConditions.Count);
                }
                else
                    count = EnabledConditions.Max(t => t.GetCount<TPropertyOwner>(scopeTemporaryCacheInformation));
                // Storing the count lets the sorting in GetScopeItems and Contains read it from
                // the cache.
                scopeTemporaryCacheInformation.SetScopeCount<TPropertyOwner>(Identifier, count);
            }
            return count;
        }

        public override IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            var conditions = EnabledConditions.Cast<IPropertyOwnerScope>().ToList();
            if (conditions.Count == 0)
                yield break;
            // In intersection mode the filter scope becomes one more operand to be sorted and
            // chained. In union mode it is intersected with the whole union afterwards, so it
            // limits every branch.
            var filterScope = Registry.MainObjectsFilter.GetFilterScope();
            if (filterScope != null)
                if (IntersectionType)
                    conditions.Add(filterScope);
            // Sorted in ascending order, so chaining starts from the smallest scope. Counts 200
            // and 10 start the chain with the 10-item scope.
            conditions = conditions.OrderBy(condition => condition.GetCount<T>(scopeTemporaryCacheInformation)).ToList();
            IPropertyOwnerScope scope = conditions[0];
            // A single operand is used as it is, without a wrapper scope.
            if (conditions.Count > 1)
            {
                if(IntersectionType)
                    for (var i = 1; i < conditions.Count; i++)
                        scope = IntersectPropertyOwnerScope.CreateIntersectScope(Registry, scope, conditions[i]);
                else
                    scope = new UnionPropertyOwnerScope(Registry, conditions);
            }

            if(filterScope != null && !IntersectionType)
                scope = IntersectPropertyOwnerScope.CreateIntersectScope(Registry, scope, filterScope);
            foreach (var scopeItem in scope.GetScopeItems<T>(scopeTemporaryCacheInformation))
                yield return scopeItem;
        }

        /// <summary>
        /// Keeps the items of scopeItems that match. Results are combined lazily with LINQ
        /// Intersect or Union, which also drop duplicates under the items' default equality. The
        /// filter scope plays no part here.
        /// </summary>
        public override IEnumerable<IPropertyOwnerScopeItem> Contains(ICollection<IPropertyOwnerScopeItem> scopeItems, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            var conditions = EnabledConditions.ToList();

            conditions = conditions.OrderBy(condition => condition.GetCount<IPropertyOwner>(scopeTemporaryCacheInformation)).ToList();
            if (conditions.Count == 0)
                yield break;
            // A single enabled child's result is passed on unchanged.
            var resultOwnersScopeItems = conditions[0].Contains(scopeItems, scopeTemporaryCacheInformation);
            for (var i = 1; i < conditions.Count; i++)
                resultOwnersScopeItems = IntersectionType ? resultOwnersScopeItems.Intersect(conditions[i].Contains(scopeItems, scopeTemporaryCacheInformation)) : 
                    resultOwnersScopeItems.Union(conditions[i].Contains(scopeItems, scopeTemporaryCacheInformation));
            foreach (var scopeItem in resultOwnersScopeItems)
                yield return scopeItem;
        }
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            switch (memberName)
            {
                // A change to the data's Intersection member is raised as a change of
                // IntersectionType.
                case nameof(Data.Intersection):
                    OnPropertyChanged(nameof(IntersectionType));
                    break;
            }
        }
        public override void Delete()
        {
            // Deletion is refused with a SearchException while a LinkDefinitionEnd is attached, so
            // the base delete never runs.
            if (Data.LinkDefinitionEnd != null)
                throw new SearchException(StringResources.ComplexConditionNotPossibleRemoveLinkDefinitionEnd);
            base.Delete();
        }
    }
}

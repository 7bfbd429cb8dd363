/*
 * Base for search conditions that also act as property-owner scopes. The enabled flag, id and
 * linked complex condition are read from and written to the shared condition data. Set operations,
 * enumeration and membership tests are handed to a scope behavior built in the constructor.
 * Derived classes supply counting, grouping of scope items, item-level matching and persistent
 * cloning. Member-change notifications are re-raised as property changes, and an intersect scope
 * set here is pushed down to the complex condition.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search
{
    public abstract class CustomCondition : ModelObject, ICustomCondition
    {
        /// <summary>
        /// Shared by every delegating scope member below, so all of them depend on the single
        /// instance created in the constructor.
        /// </summary>
        private readonly IPropertyValueOwnersScopeBehavior _propertyValueOwnersScopeBehavior;
        protected readonly IPropertiesModelRegistry Registry;
        protected IMembersFactory MembersFactory => Registry.CommonModelRegistry.MembersFactory;

        protected CustomCondition(ICustomConditionData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, subscriptionsManager, registry)
        {
            Registry = registry;
            // Registry must be assigned first because the factory is reached through it. The
            // behavior receives this before any derived constructor has run.
            _propertyValueOwnersScopeBehavior = Registry.ScopesPackageRegistry.ModelObjectsFactory.CreatePropertyValueOwnersScopeBehavior(this);
        }

        /// <summary>
        /// Hides the base property by casting the base data back to the condition data type, so
        /// accessors here can use condition-specific members such as Enabled and ComplexCondition.
        /// </summary>
        public new ICustomConditionData Data => (ICustomConditionData)base.Data;

        public bool Contains(IConcept concept)
        {
            return false;
        }


        public bool Enabled
        {
            get => Data.Enabled;
            set => Data.Enabled = value;
        }

        public IComplexCondition? ComplexCondition
        {
            // Builds the wrapper through the factory from the stored data on each read. Assigning
            // null stores null data, which clears the link.
            get => Registry.SearchPackageRegistry.ModelObjectsFactory.CreateComplexCondition(Data.ComplexCondition);
            set => Data.ComplexCondition = value?.Data;
        }

        IOwnerScopeData IOwnerScope.Data => Data;
        /// <summary>
        /// Fixed answers: this scope reports no ordering, no extra data and no fast membership
        /// test.
        /// </summary>
        public bool IsOrdered => false;
        public bool HasExtraData => false;
        public bool FastContains => false;
        IPropertyOwnerScope IPropertyOwnerScope.Intersect(IPropertyOwnerScope inputScope) => _propertyValueOwnersScopeBehavior.Intersect(inputScope);

        IPropertyOwnerScope IPropertyOwnerScope.Except(IPropertyOwnerScope inputScope) => _propertyValueOwnersScopeBehavior.Except(inputScope);

        IPropertyOwnerScope IPropertyOwnerScope.Union(IPropertyOwnerScope inputScope) => _propertyValueOwnersScopeBehavior.Union(inputScope);

        public IPropertyOwnerScope LinkedWith(IPropertyOwnerScope inputScope, LinkedWithOptions options) => _propertyValueOwnersScopeBehavior.LinkedWith(inputScope, options);

        /// <summary>
        /// Returns a new empty list on each call, so callers may modify it without affecting the
        /// condition.
        /// </summary>
        public IList<Contracts.IContract> GetScopeContracts() => new List<Contracts.IContract>();

        public IEnumerable<T> GetEnumerable<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, Ownership.IPropertyOwner => _propertyValueOwnersScopeBehavior.GetEnumerable<T>(scopeTemporaryCacheInformation);

        public abstract int GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where TPropertyOwner : Ownership.IPropertyOwner;

        public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, Ownership.IPropertyOwner => _propertyValueOwnersScopeBehavior.GetPropertyOwnerScopeItems<T>(simplify, scopeTemporaryCacheInformation);

        /// <summary>
        /// The overloads without cache information create a fresh ScopeTemporaryCacheInformation
        /// per call, so temporary caching is never shared between two such calls.
        /// </summary>
        public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify = false) where T : class, Ownership.IPropertyOwner => GetPropertyOwnerScopeItems<T>(simplify, new ScopeTemporaryCacheInformation());

        public abstract IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, Ownership.IPropertyOwner;

        public IEnumerable<T> GetPropertyValueOwnersByScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, Ownership.IPropertyOwner => _propertyValueOwnersScopeBehavior.GetPropertyValueOwnersByScopeItems<T>(scopeTemporaryCacheInformation);

        /// <summary>
        /// Keyed only by this condition's Identifier. The first call computes the default owner
        /// identifiers, and later calls with the same cache reuse that list whatever T or cache
        /// information they pass.
        /// </summary>
        public IList<Engine.Common.Identificable.CoreObjectIdentifier> GetOwnerIdentifiers<T>(ObjectCache<Engine.Common.Identificable.CoreObjectIdentifier, IList<Engine.Common.Identificable.CoreObjectIdentifier>> cache, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, Ownership.IPropertyOwner =>
            cache.GetOrCreate(Identifier, () => DynamicPropertyOwnerScope.GetDefaultOwnerIdentifiers<T>(this, scopeTemporaryCacheInformation));

        public bool Contains(Ownership.IPropertyOwner propertyOwner, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) => _propertyValueOwnersScopeBehavior.Contains(propertyOwner, scopeTemporaryCacheInformation);

        public bool Contains(Ownership.IPropertyOwner propertyOwner) => Contains(propertyOwner, new ScopeTemporaryCacheInformation());

        public IEnumerable<T> GetEnumerable<T>() where T : class, Ownership.IPropertyOwner => GetEnumerable<T>(new ScopeTemporaryCacheInformation());

        public void Traverse(int level) => _propertyValueOwnersScopeBehavior.Traverse(level);

        public IPropertyOwnerScope? IntersectScope { get; private set; }

        public virtual void SetIntersectScope(IPropertyOwnerScope? intersectScope)
        {
            // Skipping an unchanged value avoids pushing the same scope down to the complex
            // condition again.
            if (IntersectScope == intersectScope)
                return;

            IntersectScope = intersectScope;
            // With no complex condition linked, only this condition's IntersectScope changes.
            if (ComplexCondition is not null)
                ComplexCondition.SetIntersectScope(intersectScope);
        }

        /// <summary>
        /// Derived classes return the subset of the given items that satisfy the condition.
        /// </summary>
        public abstract IEnumerable<IPropertyOwnerScopeItem> Contains(ICollection<IPropertyOwnerScopeItem> scopeItems, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation);

        public virtual void Delete()
        {
            // Deletion acts on the underlying data object, not on this wrapper.
            Data.PrivateDelete();
        }

        public abstract ICustomCondition MakePersistentClone();

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            // Base handling runs first. Only Enabled and ComplexCondition then raise an extra
            // property change here, and any other member name gets nothing beyond the base
            // handling.
            base.ProcessMemberChangedEvent(memberName);

            switch(memberName)
            {
                case nameof(Enabled):
                    OnPropertyChanged(nameof(Enabled));
                    break;
                case nameof(ComplexCondition):
                    OnPropertyChanged(nameof(ComplexCondition));
                    break;
            }
        }

        /// <summary>
        /// Stored in the data object like Enabled, so reading and writing Id go straight through to
        /// it.
        /// </summary>
        public Guid Id { get => Data.Id; set => Data.Id = value; }
    }
}

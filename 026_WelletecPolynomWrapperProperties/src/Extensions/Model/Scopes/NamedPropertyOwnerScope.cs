/*
 * Gives a name and its own identity to another property owner scope. Most queries, such as counts,
 * items, contracts, identifiers and Contains, go straight to the inner Scope. Set operations,
 * enumeration and property-owner item queries go to a behavior object the scopes factory builds
 * for this instance. The second constructor first turns a list of owners into a fixed scope. The
 * parameterless convenience overloads each start a new ScopeTemporaryCacheInformation, so nothing
 * cached carries over between those calls.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes
{
	public class NamedPropertyOwnerScope : INamedPropertyOwnerScope
	{
		private readonly IPropertyValueOwnersScopeBehavior _propertyValueOwnersScopeBehavior;
		private readonly IPropertiesModelRegistry _registry;

		public NamedPropertyOwnerScope(IPropertiesModelRegistry registry, IPropertyOwnerScope scope, string name, CoreObjectIdentifier scopeId)
		{
			_registry = registry;
			// All instances share one type id from this fixed name; only ObjectId tells them
			// apart.
			TypeId = _registry.CommonModelRegistry.ObjectIdGenerator.EnsureTypeId("NamedPropertyOwnerScope");
			// Only the ObjectId part of scopeId is kept; its type part is replaced by the type id
			// above.
			ObjectId = scopeId.ObjectId;
			Scope = scope;
			Name = name;
			// Created last, after identity, Scope and Name are set, because the behavior is handed
			// this instance.
			_propertyValueOwnersScopeBehavior = _registry.ScopesPackageRegistry.ModelObjectsFactory.CreatePropertyValueOwnersScopeBehavior(this);
		}

		/// <summary>
		/// Wraps the given owners in a fixed scope, optionally ordered, and then goes through the
		/// main constructor.
		/// </summary>
		public NamedPropertyOwnerScope(IPropertiesModelRegistry registry, IEnumerable<IPropertyOwner> propValueOwners, string name, CoreObjectIdentifier scopeId, bool isOrdered = false): this(registry, registry.ScopesPackageRegistry.CreateFixedPropertyOwnerScope(propValueOwners, isOrdered), name, scopeId)
		{
		}

		public int ObjectId { get; }

		public short TypeId { get; }

		/// <summary>
		/// Always Persistent, whatever the inner scope's storage type.
		/// </summary>
		public CoreObjectStorageType StorageType => CoreObjectStorageType.Persistent;

		public bool IsOrdered => Scope.IsOrdered;

		public bool HasExtraData => Scope.HasExtraData;

		public bool FastContains => Scope.FastContains;

		public int GetCount<TPropertyOwner> (ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where TPropertyOwner : IPropertyOwner
		{
			return Scope.GetCount<TPropertyOwner>(scopeTemporaryCacheInformation);
		}

		/// <summary>
		/// Always true; it does not consult the inner scope.
		/// </summary>
		public bool WriteAccess => true;

		public string Name { get; }

		public IPropertyOwnerScope Scope { get; }

		/// <summary>
		/// Implemented explicitly, so Intersect, Except and Union can only be called through an
		/// IPropertyOwnerScope reference.
		/// </summary>
		IPropertyOwnerScope IPropertyOwnerScope.Intersect(IPropertyOwnerScope inputScope)
		{
			return _propertyValueOwnersScopeBehavior.Intersect(inputScope);
		}

		IPropertyOwnerScope IPropertyOwnerScope.Except(IPropertyOwnerScope inputScope)
		{
			return _propertyValueOwnersScopeBehavior.Except(inputScope);
		}

		IPropertyOwnerScope IPropertyOwnerScope.Union(IPropertyOwnerScope inputScope)
		{
			return _propertyValueOwnersScopeBehavior.Union(inputScope);
		}

		/// <summary>
		/// Unlike the set operations above, this one is public. The behavior gets the options
		/// unchanged.
		/// </summary>
		public IPropertyOwnerScope LinkedWith(IPropertyOwnerScope inputScope, LinkedWithOptions options)
		{
			return _propertyValueOwnersScopeBehavior.LinkedWith(inputScope, options);
		}

		public IList<IContract> GetScopeContracts()
		{
			return Scope.GetScopeContracts();
		}

		public IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItems<T> (ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
		{
			// Items come straight from the inner scope, while GetEnumerable below goes through the
			// behavior.
			return Scope.GetScopeItems<T>(scopeTemporaryCacheInformation);
		}

		public IEnumerable<T> GetEnumerable<T> (ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
		{
			return _propertyValueOwnersScopeBehavior.GetEnumerable<T>(scopeTemporaryCacheInformation);
		}

		public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T> (bool simplify, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
		{
			return _propertyValueOwnersScopeBehavior.GetPropertyOwnerScopeItems<T>(simplify, scopeTemporaryCacheInformation);
		}

		public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify = false) where T : class, IPropertyOwner
		{
			return GetPropertyOwnerScopeItems<T>(simplify, new ScopeTemporaryCacheInformation());
		}

		public IEnumerable<T> GetPropertyValueOwnersByScopeItems<T> (ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
		{
			return _propertyValueOwnersScopeBehavior.GetPropertyValueOwnersByScopeItems<T>(scopeTemporaryCacheInformation);
		}

		public IList<CoreObjectIdentifier> GetOwnerIdentifiers<T> (ObjectCache<CoreObjectIdentifier, IList<CoreObjectIdentifier>> cache, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
		{
			// Forwarded with the caller's cache, so identifiers and cache entries are those the
			// inner scope produces.
			return Scope.GetOwnerIdentifiers<T>(cache, scopeTemporaryCacheInformation);
		}

		public IEnumerable<IPropertyOwnerScopeItem> Contains(ICollection<IPropertyOwnerScopeItem> scopeItems, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
		{
			return Scope.Contains(scopeItems, scopeTemporaryCacheInformation);
		}

		public bool Contains(IPropertyOwner propertyOwner, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
		{
			return Scope.Contains(propertyOwner, scopeTemporaryCacheInformation);
		}

		public bool Contains(IPropertyOwner propertyOwner)
		{
			// A fresh cache object per call, so repeated checks do not share cached work.
			return Contains(propertyOwner, new ScopeTemporaryCacheInformation());
		}

		public IEnumerable<T> GetEnumerable<T>() where T : class, IPropertyOwner
		{
			return GetEnumerable<T>(new ScopeTemporaryCacheInformation());
		}

		public void Traverse(int level)
		{
			_propertyValueOwnersScopeBehavior.Traverse(level);
			// The inner scope is listed two levels deeper than this scope's own entry.
			Scope.Traverse(level + 2);
		}
	}
}

/*
 * Wraps the stored concept-manager data as a model object and exposes its full-text sources and
 * root concepts as wrapped collections built over the underlying data lists. It also keeps an
 * in-memory, lock-guarded map from each concept property source's id to the id of the source it
 * inherits from, and resolves that map through the concepts package registry. Rights come from the
 * definitions security data, with a change subscription attached on first use.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts
{
	public class ConceptManager : ModelObject, IConceptManager
	{
		private readonly IMembersFactory _collectionWrappersFactory;
		private readonly IPropertiesModelRegistry _registry;

		/// <summary>
		/// Held as weak references and passed by ref into the factory's Ensure call, together with
		/// the matching data list and member name.
		/// </summary>
		private WeakReference<IStoredCollectionMember<IContractPropertySource>> _fullTextSourcesMember;
		private ModelObjectRightChangedEventProvider _rightChangedEventProvider;
		private WeakReference<IStoredCollectionMember<IConcept>> _rootConceptsMember;
		private readonly object _inheritLocker = new();
		/// <summary>
		/// Key is the inheriting source's id and value is the id of the source it inherits from;
		/// all access goes through _inheritLocker.
		/// </summary>
		private readonly Dictionary<Guid, Guid> _inheritors = new();

		public ConceptManager(IConceptManagerData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, subscriptionsManager, registry)
		{
			_registry = registry;

			_collectionWrappersFactory = _registry.CommonModelRegistry.MembersFactory;
		}

		public new IConceptManagerData Data => (IConceptManagerData)base.Data;


		#region IConceptManager
		public IModelCollection<IContractPropertySource> FullTextSources => _collectionWrappersFactory.EnsureStoredCollectionMember(ref _fullTextSourcesMember, Data.FullTextSources, this, nameof(FullTextSources)).Collection;

		public IModelCollection<IConcept> RootConcepts => _collectionWrappersFactory.EnsureStoredCollectionMember(ref _rootConceptsMember, Data.RootConcepts, this, nameof(RootConcepts)).Collection;

		public IEnumerable<IElement> GetClassificationItems(IEnumerable<IConcept> concepts, bool inherited)
		{
			// A set, so an element reached through several concepts is returned once.
			HashSet<IElement> result = new();

			// One cache instance is shared by every concept in this call.
			ScopeTemporaryCacheInformation temporaryCacheInformation = new();

			foreach (IConcept concept in concepts)
			{
				// Inherited mode collects owners found through scope items; otherwise only direct
				// contract realizers that are elements are taken.
				foreach (IElement item in inherited ? concept.GetPropertyValueOwnersByScopeItems<IElement>(temporaryCacheInformation) : concept.ContractRealizer.OfType<IElement>())
				{
					result.Add(item);
				}
			}

			return result;
		}

		#endregion IConceptManager

		#region IConceptManagerInternal

		public void RegisterInheritor(IConceptPropertySource conceptPropertySource, IConcept ownerConcept, IConceptPropertySource inheritedFromConceptPropertySource)
		{
			lock (_inheritLocker)
			{
				// The indexer overwrites, so registering the same source again replaces its
				// previous parent.
				_inheritors[conceptPropertySource.Id] = inheritedFromConceptPropertySource.Id;
			}
		}

		public void UnregisterInheritor(IConceptPropertySource conceptPropertySource)
		{
			lock (_inheritLocker)
			{
				_inheritors.Remove(conceptPropertySource.Id);
			}
		}

		public void AddRootConcept(IConcept concept)
		{
			// Adds the underlying data, which RootConcepts then shows through its wrapper over
			// Data.RootConcepts.
			Data.RootConcepts.Add(concept.Data);
		}

		public void RemoveRootConcept(IConcept concept)
		{
			Data.RootConcepts.Remove(concept.Data);
		}

		public bool TryGetInheritor(IConceptPropertySource conceptPropertySource, out IConceptPropertySource inheritedFromConceptPropertySource)
		{
			lock (_inheritLocker)
			{
				// Set first so that every false return leaves the out value null.
				inheritedFromConceptPropertySource = null;

				if (!_inheritors.TryGetValue(conceptPropertySource.Id, out Guid inheritedFromConceptPropertySourceId))
				{
					return false;
				}

				inheritedFromConceptPropertySource = _registry.ConceptsPackageRegistry.GetConceptPropertySource(inheritedFromConceptPropertySourceId);

				if (inheritedFromConceptPropertySource?.IsAlive == true)
				{
					return true;
				}

				// The parent no longer resolves or is not alive, so the stale entry is dropped and
				// later lookups fail without asking the registry.
				_inheritors.Remove(conceptPropertySource.Id);

				return false;
			}
		}

		public Right? CalculateRight()
		{
			// The provider and its subscription are created only on the first call; later calls
			// reuse them.
			if (_rightChangedEventProvider == null)
			{
				_rightChangedEventProvider = new(SubscriptionsManager, this);
				_rightChangedEventProvider.SubscribeFor(_registry.DefinitionsSecurity.Data);
			}

			return _registry.DefinitionsSecurity.Data.Right;
		}
		#endregion IConceptManagerInternal
	}
}

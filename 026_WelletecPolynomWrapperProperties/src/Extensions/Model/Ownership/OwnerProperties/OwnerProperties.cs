/*
 * Builds and caches the property list of one property owner, combining properties from the owner's
 * own property definitions with properties from the property sources of its contracts. Work is
 * lazy: a dirty flag starts set, and the first read of the full list evaluates every qualifier
 * that passes the option filters. While the flag is still set, targeted lookups evaluate only the
 * qualifiers they ask for. Each evaluation reuses property objects from a clone of the previous
 * storage, drops entries that no longer qualify, resubscribes to the publishers the result depends
 * on and emits a diff event. Incoming events set the flag again, so the next read rebuilds.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties
{
	public class OwnerProperties : IOwnerProperties
	{
		/// <summary>
		/// Optional. When null, IsPropertyInContext rejects every contract property source, and
		/// GetAllContracts passes null on to the owner's contract lookup.
		/// </summary>
		private readonly IConceptAppointer _conceptAppointer;
		/// <summary>
		/// Null when the options contain IgnoreEvents; Subscribe returns before it would be used in
		/// that case.
		/// </summary>
		private readonly MemberEventHandler _memberEventHandler;
		/// <summary>
		/// Created on first use through PropertyStorageInner. Whether it is still null is how
		/// EvaluateProperties tells a first build, which emits no event, from a rebuild.
		/// </summary>
		private IPropertyStorage _propertyStorageInner;
		private readonly IPropertiesModelRegistry _registry;
		private readonly ICheckProtectionCallback _callback;
		/// <summary>
		/// True unless the owner is an element or an element factory table row; such owners never
		/// receive linked contract properties, whatever the options say.
		/// </summary>
		private readonly bool _skipLinkedProperties;
		/// <summary>
		/// When set, contract property sources pass the prefilter only if their concept is among
		/// those appointed by the concept appointer.
		/// </summary>
		private readonly bool _onlyFromContextGroup;

		/// <summary>
		/// Lazily creates the storage without evaluating anything, so internal code can read or
		/// write entries here without triggering the full evaluation that PropertyStorage runs.
		/// </summary>
		private IPropertyStorage PropertyStorageInner => _propertyStorageInner ?? (_propertyStorageInner = new PropertyStorage());

		public bool CanEmit { get; set; } = true;

		public OwnerProperties(IPropertyOwner propertyOwner, IPropertiesModelRegistry registry,
			ISubscriptionsManager subscriptionsManager, OwnerPropertiesOptions options, ICheckProtectionCallback callback,
			IConceptAppointer conceptAppointer = null, bool onlyFromContextGroup = false)
		{
			PropertyOwner = propertyOwner;
			Options = options;
			_registry = registry;
			_callback = callback;
			_conceptAppointer = conceptAppointer;
			_skipLinkedProperties = !(propertyOwner is IElement || propertyOwner is IElementFactoryTableRow);
			SubscriptionsManager = subscriptionsManager;
			_onlyFromContextGroup = onlyFromContextGroup;
			// Without a handler this instance never reacts to outside changes and stays as last
			// evaluated until Refresh is called.
			if (!Options.HasFlag(OwnerPropertiesOptions.IgnoreEvents))
			{
				// Lowest priority; OnProcessEvent receives every event from the publishers handed
				// over later in Subscribe.
				_memberEventHandler = new MemberEventHandler(SubscriptionsManager, new SubscriptionInfo(SubscriptionPriority.Lowest), OnProcessEvent);
			}
		}
		
		public IPropertyOwner PropertyOwner { get; }

		private IPropertyStorage PropertyStorage
		{
			get
			{
				// The full evaluation returns at once unless the dirty flag is set.
				EvaluateProperties();
				return PropertyStorageInner;
			}
		}

		public OwnerPropertiesOptions Options { get; }

		/// <summary>
		/// Identifiers of contracts whose property sources were already prefetched; never cleared
		/// here, so each contract is prefetched at most once per instance.
		/// </summary>
		private readonly HashSet<CoreObjectIdentifier> _prefetchedContracts = new HashSet<CoreObjectIdentifier>();
		/// <summary>
		/// Starts true so the first read evaluates; only the full evaluation clears it, and Refresh
		/// or a relevant event sets it again. While it is false, every EvaluateProperties overload
		/// returns at once and lookups only read stored entries.
		/// </summary>
		private bool _needEvaluate = true;

		public List<IProperty> Properties => PropertyStorage.Properties;

		/// <summary>
		/// Collects the properties computed by the given formula, or by any formula when formula is
		/// null, from this owner and recursively from the rows of its table property values. A
		/// source counts when it has an auto-appointed formula or, for plain contract property
		/// sources, a direct formula source whose formula matches by reference.
		/// </summary>
		public IList<IProperty> GetFormulaProperties(IFormula formula)
		{
			using var allContracts = GetAllContracts();
			// Records these contracts as prefetched, so later evaluations skip their prefetch.
			PrefetchContractPropertySources(allContracts);
			using var ownerFormulaData = PropertyOwner.OwnerFormulaData.ToManagedBag();
			// Only entries with a formula are kept, keyed by their target qualifier; ToDictionary
			// throws if two such entries share a qualifier.
			var formulasByContractSource = PropertyOwner.AutoAppointedFormulas
				.Where(t => t.Formula != null)
				.ToDictionary(t => t.FormulaTargetQualifier, t => t.Formula);
			var isNotFormulaDefined = formula == null;
			var qualifiers = new List<IPropertyQualifier>();
			var formulaSources = new List<IFormulaTargetQualifier>();
			foreach (var contract in allContracts)
			{
				var contractRealization = PropertyOwner.GetRoleRealizedContract(contract);
				// A contract realized by a role that holds no own property values contributes
				// nothing; a contract with no realization is not skipped.
				if (contractRealization != null && !contractRealization.HasOwnPropertyValues())
				{
					continue;
				}
				// Table-typed sources are kept so that their row properties can be searched
				// recursively after the loop.
				var tablePropertyDefinitions =
					contract.ContractPropertySources.Where(source => source.PropertySource.Definition is ITablePropertyDefinition);
				qualifiers.AddRange(tablePropertyDefinitions);
				// Each source is checked together with its nested wrappers, since either can be a
				// formula target.
				var propertySources = contract.ContractPropertySources.SelectMany(source =>
					source.NestedContractPropertySourceWrappers.Union(new IFormulaTargetQualifier[] { source })).ToArray();
				foreach (var contractPropertySource in propertySources)
				{
					if (contractPropertySource.IsLinked)
					{
						continue;
					}
					// An auto-appointed match takes precedence, and continue keeps the
					// direct-formula check from adding the same source twice.
					if (formulasByContractSource.TryGetValue(contractPropertySource, out var propertySourceFormula))
					{
						if (isNotFormulaDefined || ReferenceEquals(formula, propertySourceFormula))
						{
							formulaSources.Add(contractPropertySource);
							continue;
						}
					}
					if (contractPropertySource is IContractPropertySource source)
					{
						var directFormulaSource = PropertyOwner.GetRoleDirectFormulaSource(source);
						var directFormula = directFormulaSource?.Formula;
						if (directFormula != null)
						{
							if (isNotFormulaDefined || ReferenceEquals(formula, directFormula))
							{
								formulaSources.Add(contractPropertySource);
							}
						}
					}
				}
			}
			// The owner's own table property definitions join the table-typed contract sources.
			qualifiers.AddRange(((IPropertyValueOwner)PropertyOwner).PropDef.OfType<ITablePropertyDefinition>());
			var tableProperties = new List<IProperty>();
			// GetProperties drops filtered-out qualifiers and can return null entries, so only
			// non-null values are taken; each one must be a table value for the cast.
			var tableValues = GetProperties(qualifiers)
				.Select(property => property?.Value)
				.Where(value => value != null)
				.Cast<ITablePropertyValue>();
			foreach (var tableValue in tableValues)
			{
				foreach (var row in tableValue.Rows)
				{
					// Recurses into each row's own properties with the same formula.
					tableProperties.AddRange(((IPropertyOwner)row).GetOwnerProperties(false).GetFormulaProperties(formula));
				}
			}
			// Example: a wrapper and its nested item that both match collapse to one source after
			// unwrapping and Distinct. GetConceptualProperty returns null for a source the
			// prefilter rejects, so the array may hold a null.
			return formulaSources.Select(source => source is INestedContractPropertySourceWrapper nested ? nested.NestedItem : (IContractPropertySource)source)
				.Distinct()
				.Select(GetConceptualProperty)
				.Union(tableProperties)
				.ToArray();
		}

		/// <summary>
		/// For a property definition, returns the owner's direct property for it plus every stored
		/// contract property whose source resolves to that definition. For a contract property
		/// source, returns the properties of that source and, for concept sources, of every
		/// inheritor of its hierarchy root. Any other qualifier yields an empty list.
		/// </summary>
		public List<IProperty> GetAllSuitableProperties(IPropertyQualifier qualifier)
		{
			using var allContracts = GetAllContracts();
			var properties = new List<IProperty>();
			if (qualifier is IPropertyDefinition definition)
			{
				using ManagedList<IPropertyQualifier> allQualifiers = definition.ContractPropValues
					.Where(value => allContracts.Contains(value.ContractPropertySource.Contract))
					.Select(value => value.ContractPropertySource)
					.Union(new IPropertyQualifier[] { definition })
					.ToManagedList();

				EvaluateProperties(allQualifiers, allContracts);
				var ownProperty = PropertyStorageInner[definition];
				if (ownProperty != null)
				{
					properties.Add(ownProperty);
				}
				// This scan covers all stored entries, including ones evaluated earlier, not only
				// the ones just evaluated.
				foreach (var pair in PropertyStorageInner.PropertiesByIds)
				{
					var property = pair.Value.Key;
					if (property.ContractPropertySource?.GetPropDef() == definition)
					{
						properties.Add(property);
					}
				}
			}
			else if (qualifier is IContractPropertySource source)
			{
				using ManagedList<IPropertyQualifier> allQualifiers = new ManagedList<IPropertyQualifier>(4, true) { source };
				// Adding the inheritors of the hierarchy root widens the query to every source in
				// that concept source hierarchy.
				if (source is IConceptPropertySource conceptPropertySource)
				{
					var conceptRoot = conceptPropertySource.GetRootOfConceptPropertySourceHierarchy();
					allQualifiers.AddRange(conceptRoot.GetInheritors());
				}
				EvaluateProperties(allQualifiers, allContracts);
				foreach (var q in allQualifiers)
				{
					var p = PropertyStorageInner[q];
					if (p != null)
					{
						properties.Add(p);
					}
				}
			}
			return properties;
		}

		/// <summary>
		/// Marks the storage dirty and reruns the full evaluation at once.
		/// </summary>
		public void Refresh(bool forceFull = false)
		{
			_needEvaluate = true;
			EvaluateProperties();
		}

		/// <summary>
		/// Resolves a property by code. A code containing a colon is absolute and is tried as an
		/// own property definition, then as a concept property source, then as a table column, in
		/// that order. Any other code is matched first against stored non-linked properties, then
		/// against the contracts' property sources, and finally, when no contract is given, as an
		/// own property definition.
		/// </summary>
		public IProperty GetProperty(string propDefCode, IContract contract)
		{
			if (string.IsNullOrEmpty(propDefCode))
			{
				return null;
			}

			using var allContracts = GetAllContracts();
			if (propDefCode.Contains(":"))
			{
				var ownPd = _registry.PropertyDefinitionsPackageRegistry.GetPropertyDefinitionByAbsoluteCode(propDefCode);
				if (ownPd != null)
				{
					EvaluateProperties(new List<IPropertyQualifier> { ownPd }, allContracts);
					return PropertyStorageInner[ownPd];
				}

				var cs = _registry.ConceptsPackageRegistry.GetConceptPropertySourceByAbsoluteCode(propDefCode);
				if (cs != null)
				{
					var prop = GetSomePropertyBy(cs, allContracts);
					if (prop != null)
					{
						return prop;
					}
				}

				var tablePd = _registry.PropertyDefinitionsPackageRegistry.GetTablePropertyDefinitionColumnByAbsoluteCode(propDefCode);
				if (tablePd != null)
				{
					var prop = GetSomePropertyBy(tablePd, allContracts);
					if (prop != null)
					{
						return prop;
					}
				}

				return null;
			}

			// Reads the inner storage directly, so this search sees only what has already been
			// evaluated and does not start a full evaluation.
			var nonFixedProperties = PropertyStorageInner.Properties.Where(t => !t.IsLinked).ToList();
			var filerConcept = contract as IConcept;
			IEnumerable<IProperty> filteredProperties;
			// With no contract, or a contract that is not a concept, every stored non-linked
			// property is a candidate.
			if (filerConcept == null)
			{
				IEnumerable<IProperty> notFixedProperties = nonFixedProperties;
				filteredProperties = notFixedProperties;
			}
			else
			{
				// For a concept, candidates are the properties of that concept or of any concept
				// it is super for.
				filteredProperties = nonFixedProperties.Where(t =>
				{
					var c = t.Contract as IConcept;
					return c != null && filerConcept == c;
				}).Union(nonFixedProperties.Where(
				t =>
				{
					var c = t.Contract as IConcept;
					return c != null && filerConcept.IsSuperFor(c);
				}));	
			}

			foreach (var prop in filteredProperties.Where(t => t.Definition.Code == propDefCode))
			{
				return prop;
			}

			// The contracts searched are the given one, its sub-concepts when it is a concept, or
			// all contracts when none is given. Only the first source found with this code is
			// used, even if GetSomePropertyBy returns null for it.
			foreach (var contractPropertySource in allContracts.Where(t => contract == null || contract == t)
				.Union(allContracts.Where(t =>
				{
					if (contract != null)
					{
						var concept = contract as IConcept;
						if (concept != null)
						{
							var c = t as IConcept;
							if (c != null)
							{
								return concept.IsSuperFor(c);
							}
						}

						return false;
					}

					return true;
				}))
				.Select(t => t.GetContractPropertySource(propDefCode)).Where(t => t != null))
			{
				return GetSomePropertyBy(contractPropertySource, allContracts);
			}

			// The own-definition fallback runs only when no contract filter is given.
			if (contract == null)
			{
				var pd = _registry.PropertyDefinitionsPackageRegistry.GetPropertyDefinitionByCode(propDefCode);
				if (pd == null)
				{
					return null;
				}

				EvaluateProperties(new List<IPropertyQualifier> { pd }, allContracts);
				return PropertyStorageInner[pd];
			}
			return null;
		}

		/// <summary>
		/// Evaluates one contract property source against all of the owner's contracts. Returns
		/// null when the options filter the source out or its value fails the postfilter.
		/// </summary>
		public IProperty GetConceptualProperty(IContractPropertySource contractPropertySource)
		{
			if (!PrefilterPropertyQualifier(contractPropertySource))
			{
				return null;
			}
			using var allContracts = GetAllContracts();
			using ManagedList<IPropertyQualifier> allQualifiers = new ManagedList<IPropertyQualifier>(4, true){contractPropertySource};
			EvaluateProperties(allQualifiers, allContracts);
			return PropertyStorageInner[contractPropertySource];
		}

		/// <summary>
		/// A contract property source is evaluated against its own contract only, so own-property
		/// evaluation does not run; other qualifiers use all contracts.
		/// </summary>
		public IProperty GetProperty(IPropertyQualifier propertyQualifier, bool canAdd = true, bool subscribe = true)
		{
			if (!PrefilterPropertyQualifier(propertyQualifier))
			{
				return null;
			}
			ManagedList<IContract> allContracts;
			if (propertyQualifier is IContractPropertySource contractPropertySource)
			{
				allContracts = new ManagedList<IContract>(4, true) { contractPropertySource.Contract };
			}
			else
			{
				allContracts = GetAllContracts();
			}

			// Disposed in finally whichever branch created the list.
			try
			{
				EvaluateProperties(new List<IPropertyQualifier> { propertyQualifier }, allContracts);
			}
			finally
			{
				allContracts.Dispose();
			}
			return PropertyStorageInner[propertyQualifier];
		}

		/// <summary>
		/// Returns properties in the order of the qualifiers that pass the prefilter. Rejected
		/// qualifiers are dropped, so the result can be shorter than the input, and entries can be
		/// null.
		/// </summary>
		public IList<IProperty> GetProperties(IList<IPropertyQualifier> propertyQualifiers, bool canAdd = true,
			bool subscribe = true)
		{
			using ManagedList<IPropertyQualifier> qualifiers = new ManagedList<IPropertyQualifier>(4, true);
			using ManagedList<IContract> contracts = new ManagedList<IContract>(4, true);

			bool isNonContextQualifierDefined = false;
			foreach (var qualifier in propertyQualifiers)
			{
				if (PrefilterPropertyQualifier(qualifier))
				{
					qualifiers.Add(qualifier);
					if (qualifier is IContractPropertySource source)
					{
						contracts.Add(source.Contract);
					}
					else
					{
						// An own property definition needs the full contract list, because own
						// properties are evaluated only when the owner's own concept is among the
						// contracts.
						isNonContextQualifierDefined = true;
					}
				}
			}

			if (isNonContextQualifierDefined)
			{
				using var allContracts = GetAllContracts();
				foreach (var contract in allContracts)
				{
					contracts.Add(contract);
				}
			}

			// Removes the duplicate contracts that arise when several sources share one contract.
			var ladyContracts = contracts.Distinct().ToManagedList();
			try
			{
				EvaluateProperties(qualifiers, ladyContracts);
				var result = new List<IProperty>();
				foreach (var propQualifier in qualifiers)
				{
					result.Add(PropertyStorageInner[propQualifier]);
				}

				return result;
			}
			finally
			{
				ladyContracts?.Dispose();
			}
		}

		public ISubscriptionsManager SubscriptionsManager { get; }
		public IEnumerable<ISubscriber> Subscribers { get; set; }

		/// <summary>
		/// The callback is asked on every read. Its answer chooses between all contracts and
		/// built-in concepts only, and also gates own properties.
		/// </summary>
		private bool Access => _callback.CheckAccess(PropertyOwner);

		/// <summary>
		/// Sends the event through the shared subscriptions manager, with this object as publisher.
		/// </summary>
		public void EmitEvent(Event anEvent)
		{
			SubscriptionsManager.EmitEvent(this, anEvent);
		}

		/// <summary>
		/// Table rows use the table definition as their single contract, or none if the row has no
		/// table value or definition. Other owners always get the registry's own concept first. It
		/// is followed by all contracts through the appointer when access is granted, or else by
		/// the high independent built-in concepts; Union removes repeats.
		/// </summary>
		private ManagedList<IContract> GetAllContracts()
		{
			if (PropertyOwner is ITablePropertyRow row)
			{
				var tableDefinition = row.TablePropertyValue?.Definition;
				if (tableDefinition == null)
				{
					return new ManagedList<IContract>(4, true);
				}
				return new ManagedList<IContract>(4, true) { tableDefinition };
			}

			IContract[] first = { _registry.ConceptsPackageRegistry.OwnConcept };
			IEnumerable<IContract> second = Access ? PropertyOwner.GetAllContracts(_conceptAppointer) : PropertyOwner.GetHighIndependentBuiltinConcepts();
			return first.Union(second).ToManagedList();
		}

		/// <summary>
		/// Building abstract property of property definition
		/// </summary>
		/// <param name="propertyDefinition"></param>
		/// <returns></returns>
		private IProperty CreateOwnProperty(IPropertyDefinition propertyDefinition)
		{
			return _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateDirectProperty(PropertyOwner, propertyDefinition, ToPropertyOptions(Options));
		}

		/// <summary>
		/// Reuses the existing property for each definition or creates a direct one. Only
		/// properties with a value are kept, and they are added in DisplayName order with a fresh
		/// snapshot.
		/// </summary>
		private void EvaluateOwnProperties(IPropertyStorage oldProperties, IEnumerable<IPropertyDefinition> propertyDefinitions)
		{
			foreach (var property in propertyDefinitions.Select(ownPropDef => oldProperties[ownPropDef] ?? CreateOwnProperty(ownPropDef)).Where(property => property.Value != null).OrderBy(t => t.DisplayName))
			{
				var newState = property.Snapshot;
				PropertyStorageInner.AddOrUpdate(property, newState);
			}
		}

		/// <summary>
		/// Keeps only sources that belong to one of the given contracts. An existing property is
		/// reused with its Definition refreshed from the source, so a changed definition is picked
		/// up without a new object.
		/// </summary>
		private ICollection<IProperty> GetAllContractProperties(IPropertyStorage oldProperties,
			IEnumerable<IContractPropertySource> contractPropertySources, IReadOnlyCollection<IContract> allContracts)
		{
			var resultProperties = new List<IProperty>();
			foreach (var source in contractPropertySources.Where(source => allContracts.Any(contract => contract.ContractPropertySources.Contains(source))))
			{
				var property = oldProperties[source];
				if (property == null)
				{
					property = _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateContractProperty(PropertyOwner, source, ToPropertyOptions(Options));
				}
				else
				{
					property.Definition = source.GetPropDef();
				}
				resultProperties.Add(property);
			}
			return resultProperties;
		}

		/// <summary>
		/// Loads the owner's property values in one batch through the ownership registry, unless
		/// values are ignored or the owner reports it is already prefetched.
		/// </summary>
		public void Prefetch()
		{
			if (Options.HasFlag(OwnerPropertiesOptions.IgnorePropertyValues) || PropertyOwner.Prefetched)
			{
				return;
			}	
			
			_registry.OwnershipPackageRegistry.Prefetch(PropertyOwner);
		}

		private void EvaluateContractProperties(IPropertyStorage oldProperties, IEnumerable<IContractPropertySource> contractPropertySources,
			IReadOnlyList<IContract> allContracts)
		{
			var properties = GetAllContractProperties(oldProperties, contractPropertySources, allContracts);
			// A batch of more than ten properties triggers a prefetch of the owner's values first.
			if (properties.Count > 10)
			{
				Prefetch();
			}
			foreach (var property in properties)
			{
				property.Evaluate();
				var newState = property.Snapshot;
				// Only conceptual properties are stored or removed here. The postfilter decides by
				// the evaluated value, and an entry that now fails it is removed.
				if (property is IConceptualProperty conceptualProperty)
				{
					if (PostfilterContractProperty(newState.PropertyValue, conceptualProperty.ContractPropertySource))
					{
						PropertyStorageInner.AddOrUpdate(property, newState);
					}
					else
					{
						PropertyStorageInner.Remove(property.Qualifier);
					}
				}
			}
		}


		/// <summary>
		/// A source passes if any enabled option flag matches one of its attributes, and is
		/// rejected when none matches. Linked sources are rejected outright when this owner skips
		/// linked properties. Example: with Hidden and Mandatory set, a source that is mandatory
		/// but not hidden passes at the Mandatory check.
		/// </summary>
		private bool PrefilterContractProperties(IContractPropertySource contractPropertySource)
		{
			var isLinked = contractPropertySource.IsLinked;
			if (isLinked && _skipLinkedProperties)
			{
				return false;
			}

			// A linked source under NonLinkedProperties is not rejected here; it falls through to
			// the remaining flags.
			if (Options.HasFlag(OwnerPropertiesOptions.NonLinkedProperties) || Options.HasFlag(OwnerPropertiesOptions.LinkedProperties))
			{
				if (Options.HasFlag(OwnerPropertiesOptions.NonLinkedProperties) && !isLinked)
				{
					return true;
				}

				if (Options.HasFlag(OwnerPropertiesOptions.LinkedProperties) && isLinked)
				{
					return true;
				}
			}
			if (Options.HasFlag(OwnerPropertiesOptions.DynamicWithValue) || Options.HasFlag(OwnerPropertiesOptions.DynamicWithoutValue))
			{
				if (contractPropertySource.IsDynamic)
				{
					return true;
				}
			}
			if (Options.HasFlag(OwnerPropertiesOptions.Hidden) && contractPropertySource.IsHidden)
			{
				return true;
			}
			if (Options.HasFlag(OwnerPropertiesOptions.Indexable) && contractPropertySource.IsIndexable)
			{
				return true;
			}
			if (Options.HasFlag(OwnerPropertiesOptions.Unique) && contractPropertySource.IsUnique)
			{
				return true;
			}
			if (Options.HasFlag(OwnerPropertiesOptions.Special) && contractPropertySource.IsSpecial)
			{
				return true;
			}
			if (Options.HasFlag(OwnerPropertiesOptions.DisplayedForSelection) && contractPropertySource.IsDisplayedForSelection)
			{
				return true;
			}
			if (Options.HasFlag(OwnerPropertiesOptions.SetBeforeApplying) && contractPropertySource.IsSetBeforeApplying)
			{
				return true;
			}
			if (Options.HasFlag(OwnerPropertiesOptions.UsedInModelFamiliesDefault) && contractPropertySource.IsUsedInModelFamiliesDefault)
			{
				return true;
			}
			if (Options.HasFlag(OwnerPropertiesOptions.Mandatory) && contractPropertySource.IsMandatory)
			{
				return true;
			}
			if (Options.HasFlag(OwnerPropertiesOptions.DefaultIfEmpty) && contractPropertySource.IsDefaultIfEmpty)
			{
				return true;
			}
			if (Options.HasFlag(OwnerPropertiesOptions.Public) && contractPropertySource.IsPublic)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Filters on whether the evaluated value is null, and IgnorePropertyValues accepts
		/// everything. Dynamic sources use both the dynamic and the general value flags, other
		/// sources only the general ones; with none of the relevant flags set, the value is not
		/// checked. Example: with WithValue only, a dynamic source with a null value fails, because
		/// neither DynamicWithoutValue nor WithoutValue is set.
		/// </summary>
		private bool PostfilterContractProperty(IPropertyValue propertyValue,
			IContractPropertySource conceptPropertySource)
		{
			if (Options.HasFlag(OwnerPropertiesOptions.IgnorePropertyValues))
			{
				return true;
			}

			if (conceptPropertySource.IsDynamic)
			{
				if (Options.HasFlag(OwnerPropertiesOptions.DynamicWithValue)
				    || Options.HasFlag(OwnerPropertiesOptions.DynamicWithoutValue)
				    || Options.HasFlag(OwnerPropertiesOptions.WithValue)
				    || Options.HasFlag(OwnerPropertiesOptions.WithoutValue))
				{
					bool equalsNull = propertyValue == null;
					if (Options.HasFlag(OwnerPropertiesOptions.DynamicWithValue)  || Options.HasFlag(OwnerPropertiesOptions.WithValue))
					{
						if (!equalsNull)
						{
							return true;
						}
					}

					if ((Options.HasFlag(OwnerPropertiesOptions.DynamicWithoutValue) || Options.HasFlag(OwnerPropertiesOptions.WithoutValue)) && equalsNull)
					{
						return true;
					}
					return false;
				}
			}
			else
			{
				if (Options.HasFlag(OwnerPropertiesOptions.WithValue)
				    || Options.HasFlag(OwnerPropertiesOptions.WithoutValue))
				{
					bool equalsNull = propertyValue == null;
					if (Options.HasFlag(OwnerPropertiesOptions.WithValue))
					{
						if (!equalsNull)
						{
							return true;
						}
					}

					if (Options.HasFlag(OwnerPropertiesOptions.WithoutValue) && equalsNull)
					{
						return true;
					}
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Collects everything the list depends on: the owner's contract list, its contract
		/// realizations and every stored property, plus source-level members when ConceptProperties
		/// or Special is set. The whole list is handed to the handler on every call.
		/// </summary>
		public void Subscribe(IReadOnlyList<IContract> allContracts)
		{
			if (PropertyOwner == null || Options.HasFlag(OwnerPropertiesOptions.IgnoreEvents))
			{
				return;
			}
			List<IPublisher> publishers = new List<IPublisher> { PropertyOwner.AllContracts };

			if (Options.HasFlag(OwnerPropertiesOptions.ConceptProperties))
			{
				publishers.Add(PropertyOwner.ContractPropertySource);
				publishers.Add(((IPropertyValueOwner)PropertyOwner).PropDef);
				List<IContractPropertySource> sources = allContracts.SelectMany(t => t.ContractPropertySources).ToList();
				IEnumerable<IPropertySource> propertySources = sources.Select(cps => cps.PropertySource);
				// IsDynamic feeds both the prefilter and the postfilter, so each source's flag is
				// watched.
				publishers.AddRange(sources.Select(cps => new MemberProxy(cps, "IsDynamic")));
				publishers.AddRange(propertySources.Select(ps => new MemberProxy(ps, "Definition")));
				publishers.AddRange(allContracts.Select(t => t.AllPropertySources));
			}
			if (Options.HasFlag(OwnerPropertiesOptions.Special))
			{
				publishers.Add(PropertyOwner.ContractPropertySource);
				List<IContractPropertySource> sources = allContracts.SelectMany(t => t.ContractPropertySources).ToList();
				// IsSpecial is the attribute that the Special flag filters on.
				publishers.AddRange(sources.Select(cps => new MemberProxy(cps, "IsSpecial")));
				publishers.AddRange(allContracts.Select(t => t.AllPropertySources));
            }

            List<IContractRealization> ownerContractRealization = PropertyOwner.ContractRealization.ToList();
			publishers.AddRange(ownerContractRealization);
			publishers.AddRange(PropertyStorageInner.Properties);
			SubscribePublishers(publishers);
		}

		private void GenerateEvent(IPropertyStorage oldProperties)
		{
			var newEvent = CreateEvent(PropertyStorageInner, oldProperties);

			if (newEvent != null)
			{
				EmitEvent(newEvent);
			}
		}

		/// <summary>
		/// Diffs two storages by qualifier. Example: old {A, B} and new {B, C}, with B's snapshot
		/// changed, give added C, removed A and changed B, keyed by the new B, with the difference
		/// computed from the old snapshot. Returns null when nothing differs, so no event is sent.
		/// </summary>
		private static OwnerPropertiesEvent CreateEvent(IPropertyStorage newProperties, IPropertyStorage oldProperties)
		{
			IProperty[] addedProperties = newProperties.Properties.Where(newProperty => oldProperties[newProperty.Qualifier] == null).ToArray();
			IProperty[] removedProperties = oldProperties.Properties.Where(oldProperty => newProperties[oldProperty.Qualifier] == null).ToArray();
			var changedProperies = new Dictionary<IProperty, PropertyValueDifference>();
			foreach (var qualifier in oldProperties.Properties.Select(t => t.Qualifier)
				.Intersect(newProperties.Properties.Select(t => t.Qualifier)))
			{
				var oldState = oldProperties.GetPropertyValueSnapshot(qualifier);
				var newState = newProperties.GetPropertyValueSnapshot(qualifier);

				if (!oldState.Equals(newState))
				{
					var difference = oldState.CheckDifference(newState);
					changedProperies.Add(newProperties[qualifier], difference);
				}
			}

			if (addedProperties.Length == 0 && removedProperties.Length == 0 &&
			    changedProperies.Count == 0)
			{
				return null;
			}
			return new OwnerPropertiesEvent(new ModifiedProperies
			{
				AddedProperties = addedProperties,
				RemovedProperties = removedProperties,
				ChangedProperties = changedProperies,
			});	
		}

		/// <summary>
		/// Full evaluation over every qualifier that passes the filters; the only place that clears
		/// the dirty flag.
		/// </summary>
		private void EvaluateProperties()
		{
			if (!_needEvaluate)
			{
				return;
			}
			using (var allContracts = GetAllContracts())
			using (var allPropertyQualifiersOfFullCollection = GetAllPropertyQualifiersOfFullCollection(allContracts))
			{
				EvaluateProperties(allPropertyQualifiersOfFullCollection, allContracts);
				_needEvaluate = false;	
			}
		}
		
		/// <summary>
		/// Prefetches only the contracts not seen before, then records them.
		/// </summary>
		private void PrefetchContractPropertySources(IReadOnlyCollection<IContract> contracts)
		{
			var notFound = contracts.Where(t => !_prefetchedContracts.Contains(t.Identifier)).ToList();
			if (!notFound.Any())
			{
				return;
			}
			_registry.ConceptsPackageRegistry.PrefetchContractPropertySources(notFound);
			foreach (var contract in notFound)
			{
				_prefetchedContracts.Add(contract.Identifier);
			}
		}


		/// <summary>
		/// Core update step. The storage is cloned first so that old property objects can be reused
		/// and the result compared for the change event. The clone is taken after
		/// PropertyStorageInner may have created an empty storage, which is why the earlier null
		/// check decides whether an event is sent.
		/// </summary>
		private void EvaluateProperties(IReadOnlyList<IPropertyQualifier> propertyQualifiers, IReadOnlyList<IContract> allContracts)
		{
			if (!_needEvaluate)
			{
				return;
			}
			// A missing or dead owner is left untouched.
			if (PropertyOwner is not { IsAlive: true })
			{
				return;
			}
			IPropertyStorage properties;
			bool propertiesNotNull = _propertyStorageInner != null;

			properties = PropertyStorageInner.Clone();

			// An empty contract list, such as for a table row without a definition, evaluates
			// nothing but still goes on to pruning and subscription.
			if (allContracts.Count > 0)
			{
				// Own properties are evaluated only when the own concept is among the contracts.
				// GetAllContracts includes it for owners that are not table rows, but a single
				// source's contract list may not.
				if (allContracts.Contains(_registry.ConceptsPackageRegistry.OwnConcept))
				{
					EvaluateOwnProperties(properties, propertyQualifiers.OfType<IPropertyDefinition>());
				}
				PrefetchContractPropertySources(allContracts);
				EvaluateContractProperties(properties, propertyQualifiers.OfType<IContractPropertySource>(), allContracts);
			}

			// With IgnoreEvents, stale qualifiers are not pruned and no subscription or event
			// follows.
			if (Options.HasFlag(OwnerPropertiesOptions.IgnoreEvents))
			{
				return;
			}
			var allPropertyQualifiersOfFullCollection =
				GetAllPropertyQualifiersOfFullCollection(allContracts);
			try
			{
				// Removes entries whose qualifier is outside the filtered sources of these
				// contracts and the owner's own definitions.
				foreach (var propertyQualifier in PropertyStorageInner.PropertiesByIds
					.Select(t => t.Key).Where(propertyQualifier =>
					!allPropertyQualifiersOfFullCollection.Contains(propertyQualifier)))
				{
					PropertyStorageInner.Remove(propertyQualifier);
				}

				Subscribe(allContracts);
				if (propertiesNotNull)
				{
					GenerateEvent(properties);
				}
			}
			finally
			{
				allPropertyQualifiersOfFullCollection?.Dispose();
			}
		}

		/// <summary>
		/// Gathers every contract property source of the given contracts except the own concept,
		/// adds the owner's own definitions, and filters the result through
		/// PrefilterPropertyQualifier.
		/// </summary>
		private ManagedList<IPropertyQualifier> GetAllPropertyQualifiersOfFullCollection(IEnumerable<IContract> allContracts)
		{
			var ownPropDef = ((IPropertyValueOwner)PropertyOwner).PropDef;
			return allContracts.Where(t => t != _registry.ConceptsPackageRegistry.OwnConcept).SelectMany(t => t.ContractPropertySources)
				.Cast<IPropertyQualifier>().Union(ownPropDef).Where(PrefilterPropertyQualifier).ToManagedList();
		}

		/// <summary>
		/// Own property definitions need the OwnProperties flag and access, and must not have
		/// IgnorePropertyValues. Contract property sources must be in context when that is required
		/// and then pass the flag checks. Any other qualifier type is rejected.
		/// </summary>
		private bool PrefilterPropertyQualifier(IPropertyQualifier propertyQualifier)
		{
			if (propertyQualifier is IPropertyDefinition)
			{
				if (!Options.HasFlag(OwnerPropertiesOptions.OwnProperties)
				    || Options.HasFlag(OwnerPropertiesOptions.IgnorePropertyValues)
					|| !Access)
				{
					return false;
				}
				return true;
			}

			if (propertyQualifier is IContractPropertySource propertySource)
			{
				if (_onlyFromContextGroup && !IsPropertyInContext(propertySource))
				{
					return false;
				}

				return PrefilterContractProperties(propertySource);
			}
			return false;
		}

		/// <summary>
		/// Compares the source's concept by reference with each appointed concept.
		/// </summary>
		private bool IsPropertyInContext(IContractPropertySource contractPropertySource)
		{
			if (_conceptAppointer == null)
			{
				return false;
			}

			var conceptContract = contractPropertySource.Contract;
			if (conceptContract is not IConcept concept)
			{
				return false;
			}

			return _conceptAppointer.AllAppointedConcepts
				.Any(c => ReferenceEquals(c.Concept, concept));
		}

		/// <summary>
		/// Evaluates and returns the property for a source. If none is stored and the source is a
		/// concept source, it looks for a source with the same hierarchy root among the source's
		/// concept and the concepts it is super for in the given contracts. The first such source
		/// is evaluated and its property returned, even if that is null.
		/// </summary>
		private IProperty GetSomePropertyBy(IContractPropertySource contractPropertySource, IReadOnlyList<IContract> allContracts)
		{
			if (contractPropertySource == null)
			{
				return null;
			}
			EvaluateProperties(new List<IPropertyQualifier> { contractPropertySource }, allContracts);
			var property = PropertyStorageInner[contractPropertySource];
			if (property != null)
			{
				return property;
			}
			if (contractPropertySource is not IConceptPropertySource conceptPropertySource)
			{
				return null;
			}
			var conceptRoot = conceptPropertySource.GetRootOfConceptPropertySourceHierarchy();
			var customizedConcept = conceptPropertySource.Concept;
			foreach (var cs in allContracts.OfType<IConcept>()
				.Where(t => t == customizedConcept)
				.Union(allContracts.OfType<IConcept>().Where(t => customizedConcept.IsSuperFor(t)))
				.SelectMany(t => t.ConceptPropertySources))
			{
				if (cs.GetRootOfConceptPropertySourceHierarchy() == conceptRoot)
				{
					EvaluateProperties(new List<IPropertyQualifier> { cs }, allContracts);
					property = PropertyStorageInner[cs];
					return property;
				}
			}
			return null;
		}

		/// <summary>
		/// Only IgnoreEvents and IgnorePropertyValues carry over to each property's own options.
		/// </summary>
		public static OwnerPropertyOptions ToPropertyOptions(OwnerPropertiesOptions propertiesOptions)
		{
			var ooptions = OwnerPropertyOptions.Default;
			if (propertiesOptions.HasFlag(OwnerPropertiesOptions.IgnoreEvents))
			{
				ooptions |= OwnerPropertyOptions.IgnoreEvents;
			}
			if (propertiesOptions.HasFlag(OwnerPropertiesOptions.IgnorePropertyValues))
			{
				ooptions |= OwnerPropertyOptions.IgnorePropertyValues;
			}
			return ooptions;
		}

		private void SubscribePublishers(IList<IPublisher> publishers)
		{
			_memberEventHandler.SetPublishers(publishers);
		}

		/// <summary>
		/// Unimportant state changes are ignored. Otherwise the list is marked dirty and this
		/// object's subscribers are told it changed, leaving the rebuild to the next read.
		/// </summary>
		private void OnProcessEvent(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event anEvent)
		{
			if (anEvent.IsUnimportantStateChangedEvent())
			{
				return;
			}
			_needEvaluate = true;
			EmitEvent(new ObjectChangedEvent(this));
			if (anEvent is not RightChangedEvent)
			{
				return;
			}
			// Reading Properties goes through the PropertyStorage getter, so with the flag just
			// set, this runs a full evaluation before the cache flags are set on the rebuilt list.
			foreach (var property in Properties)
			{
				property.NeedRefreshCache = true;
			}
		}
	}
}

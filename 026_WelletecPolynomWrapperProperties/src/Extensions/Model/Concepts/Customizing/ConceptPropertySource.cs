/*
 * Wraps the concept-side data of a contract property source and resolves most of its settings
 * through the root of its inheritance hierarchy. GetRootOfConceptPropertySourceHierarchy returns
 * this object unless it is inherited and alive. Otherwise it first asks the concept manager's
 * cache, then searches the concept that owns PropertySource and registers whatever it finds. The
 * Derive and Subscribe overrides for default-if-empty, mandatory, unique and measure unit delegate
 * to that root. The matching *Enabled derivations are off for inherited sources and also subscribe
 * to the IsInherited member. Value owners are widened recursively through link definitions of the
 * in-property sources, deletion removes in-property sources first, and creation ends by building
 * nested sources for table definitions.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity.Search;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Statistic;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using System.Collections.Generic;
using System;
using System.Linq;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing
{
    /// <summary>
    /// IsInherited is true when PropertySource has an owner contract that is not Concept, and
    /// nearly every override below branches on it or on the root source it leads to.
    /// </summary>
    [DataModelObjectClass(typeof(IConceptPropertySourceData), SetMethods = false)]
    public class ConceptPropertySource : ContractPropertySource, IConceptPropertySource, IAbleToHaveConflict
    {
        #region Fields
        /// <summary>
        /// Both weak references start empty and are filled on first access of InPropertyConditions
        /// and InPropertySources, which pass them by ref to EnsureStoredCollectionMember.
        /// </summary>
        private WeakReference<IStoredCollectionMember<ISimpleCondition>> _inPropertyConditionsMember;
        private WeakReference<IStoredCollectionMember<IPropertySource>> _inPropertySourcesMember;

        /// <summary>
        /// Created on first read of IsInherited with DeriveIsInherited as its calculation; the
        /// Subscribe overrides use the same "IsInherited" name string in their MemberProxy
        /// publishers.
        /// </summary>
        private ICalculatedMember<bool> _isInheritedMember;

        /// <summary>
        /// Stays null until CalculateRight runs; once set it is never replaced, so the subscription
        /// to the definitions security data is made only once per instance.
        /// </summary>
        private ModelObjectRightChangedEventProvider _rightChangedEventProvider;
        #endregion

        #region Constructor
        /// <summary>
        /// Members are all created lazily, so the constructor only forwards its arguments; the base
        /// takes subscriptionsManager before registry.
        /// </summary>
        public ConceptPropertySource(IConceptPropertySourceData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, subscriptionsManager, registry)
        {
        }
        #endregion

        #region Properties
        private IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;
        #endregion

        #region ContractPropertySource
        /// <summary>
        /// Example: if explicit and default values give owners A and B and only A is linkable, the
        /// result is A, B, then the owners linked from A through the in-property sources; linked
        /// elements that are not property owners are dropped by OfType.
        /// </summary>
        protected override IList<IPropertyOwner> GetPropertyValueOwnersOverride()
        {
            //Также будут включены значения, которые указаны на ConceptPropertySource-ах, которые связаны с текущим через PropertyDefinitionEnd.
            var valuePropertyOwners = GetPropertyValueOwners(
                ContractPropertySourceProperties.ExplicitValues |
                ContractPropertySourceProperties.DefaultValues).ToList();
            // Returns the explicit and default value owners together with the elements reached
            // through links from the in-property sources.
            return valuePropertyOwners.Concat(GetLinkedValuePropertyOwnerElements(InPropertySources.ToList(),
                valuePropertyOwners.OfType<ILinkable>().ToList()).Select(linkable => linkable.LinkedElement).OfType<IPropertyOwner>()).ToList();
        }

        /// <summary>
        /// For each in-property source that has a LinkDefinitionEnd, every value source is mapped
        /// to its link sources, and those sources become the value sources for the next level. The
        /// next level is the in-property sources of that source's concept property sources.
        /// Recursion stops where a level yields no sources or reaches no sources with a
        /// LinkDefinitionEnd.
        /// </summary>
        private IEnumerable<ILinkable> GetLinkedValuePropertyOwnerElements(IList<IPropertySource> propertySources, IList<ILinkable> valueSources)
        {
            var result = new List<ILinkable>();
            // Base case of the recursion: with no value sources, no link can be followed.
            if (valueSources.Count == 0)
            {
                return result;
            }
            foreach (var propertySource in propertySources.Where(source => source.LinkDefinitionEnd != null))
            {
                foreach (var valueSource in valueSources)
                {
                    var sources = propertySource.LinkDefinitionEnd.GetSources(valueSource);
                    var nestedSources = propertySource.ContractPropertySources.OfType<IConceptPropertySource>().SelectMany(source => source.InPropertySources);
                    var linkedElements = GetLinkedValuePropertyOwnerElements(nestedSources.ToList(), sources);
                    // Each level's own sources are kept along with everything found below them, so
                    // the result holds every hop of a link chain and not just its end.
                    result.AddRange(sources);
                    result.AddRange(linkedElements);
                }
            }
            // The same element can be reached through several property sources or value sources;
            // Distinct keeps one copy of each.
            return result.Distinct();
        }

        public new IConceptPropertySourceData Data => (IConceptPropertySourceData)base.Data;

        /// <summary>
        /// DeriveIsDefaultEnabled below is false for inherited sources, so inherited sources get
        /// null here instead of a role property value.
        /// </summary>
        public override IDirectPropValue EnsureRolePropDef(IPropertyDefinition obj)
        {
            if (!IsDefaultEnabled)
            {
                return null;
            }

            return base.EnsureRolePropDef(obj);
        }

        //ConceptPropertySource называется унаследованным, если этот конкретный ContractPropertySource был унаследован из концепта,
        //указанного в PropertySource. Например, если в концепт Connection добавлен собственный ContractPropertySource свойства Diameter,
        //то этот непосредственный ContractPropertySource имеет PropertySource.OwnerContract == Тип связи Diamater,
        //и этот ContractPropertySource не является унаследованным. ContractPropertySource, унаследованные от него, имеют
        //PropertySource.OwnerContract типа прямого или косвенного наследника типа связи Diameter, или даже самого типа связи (тогда
        //имеет место перекрытие, о чём сигнализирует CheckMembersObsolescence). Как правило, "конечным" ContractPropertySource,
        //перекрывающим все остальные, должен быть ContractPropertySource, полученный из комплектации.
        public bool IsInherited => (_isInheritedMember ??= MembersFactory.CreateCalculatedMember(this, DeriveIsInherited, "IsInherited")).Value;

        /// <summary>
        /// Each sub-concept's source for the same PropertySource is marked as manually named and
        /// given the new name, and then this source is updated the same way. A sub-concept source
        /// that is not an IContractPropertySource makes the cast throw.
        /// </summary>
        public void SetDisplayNameIncludingInheritors(string newDisplayName)
        {
            foreach (IConcept subConcept in Concept.AllSubConcepts)
            {
                IContractPropertySource subPropertySource = (IContractPropertySource)subConcept.GetConceptPropertySource(PropertySource);
                subPropertySource.IsNameManuallySet = true;
                subPropertySource.SetDisplayName(newDisplayName);
            }

            IsNameManuallySet = true;
            SetDisplayName(newDisplayName);
        }


        /// <summary>
        /// Each call goes through EnsureStoredCollectionMember with the weak reference field, and
        /// the member's Collection is returned.
        /// </summary>
        public IModelCollection<ISimpleCondition> InPropertyConditions => ((IBaseCollectionWrappingMember<ISimpleCondition>)_membersFactory.EnsureStoredCollectionMember<ISimpleConditionData, ISimpleCondition>(ref _inPropertyConditionsMember, Data.InPropertyConditions, this)).Collection;
        public IModelCollection<IPropertySource> InPropertySources => ((IBaseCollectionWrappingMember<IPropertySource>)_membersFactory.EnsureStoredCollectionMember<IPropertySourceData, IPropertySource>(ref _inPropertySourcesMember, Data.InPropertySources, this)).Collection;

        /// <summary>
        /// Each access asks the factory for a concept built from the data's Contract cast to
        /// IConceptData.
        /// </summary>
        public IConcept Concept => _registry.ConceptsPackageRegistry.ModelObjectsFactory.CreateConcept(((IContractPropertySourceData)Data).Contract as IConceptData);

        /// <summary>
        /// Computed again on every read with all delete statistic options, so callers that need
        /// several values should keep the list.
        /// </summary>
        public IReadOnlyList<IStatisticItem> Statistic => this.GetStatistic(StatisticOptions.Objects | StatisticOptions.Objects | StatisticOptions.Objects, ConceptPropertySourceDeleteStatisticOptions.All, _registry).Items;

        /// <summary>
        /// In-property sources are deleted before the base clean-up runs. The collection is copied
        /// to an array first so the loop never enumerates InPropertySources while items are being
        /// deleted from it.
        /// </summary>
        public override void PrepareDelete()
        {
            foreach (var inPropertySource in InPropertySources.ToArray())
            {
                inPropertySource.Delete();
            }

            base.PrepareDelete();
        }

        /// <summary>
        /// Null when PropertySource or its owner contract is null; the cast throws if the owner
        /// contract is not an IConcept.
        /// </summary>
        private IConcept PropertySourceConcept => (IConcept)PropertySource?.OwnerContract;

        //Если ContractPropertySource IsInherited, попытаться найти ConceptPropertySource, из которого он был унаследован.
        public IConceptPropertySource GetRootOfConceptPropertySourceHierarchy()
        {
            // Sources that are not inherited, or no longer alive, are their own root. The
            // overrides below rely on this by comparing the root with this before delegating.
            if (!IsInherited || !IsAlive)
            {
                return this;
            }

            var conceptManager = _registry.ConceptsPackageRegistry.ConceptManager;
            // A root found earlier is taken from the concept manager, which avoids searching the
            // owning concept again.
            if (conceptManager.TryGetInheritor(this, out IConceptPropertySource inheritor))
            {
                return inheritor;
            }

            var conceptPropertySourceConcept = PropertySourceConcept;
            // Null can result here; it is then returned as is and nothing is registered.
            inheritor = GetInheritedFrom(conceptPropertySourceConcept);
            if (inheritor != null)
            {
                conceptManager.RegisterInheritor(this, conceptPropertySourceConcept, inheritor);
            }
            return inheritor;
        }

        /// <summary>
        /// The list has one entry per sub-concept of the owning concept, each entry being what that
        /// sub-concept reports as inherited from this source. Without an owning concept the list is
        /// empty.
        /// </summary>
        public List<IConceptPropertySource> GetInheritors()
        {
            IConcept concept = PropertySourceConcept;
            if (concept == null)
            {
                return new List<IConceptPropertySource>();
            }

            return concept.AllSubConcepts.Select(GetInheritedFrom).ToList();
        }

        /// <summary>
        /// Direct in-property sources come first, then the recursive result for each concept
        /// property source of each of them. Example: direct sources A and B, where A's concept
        /// source has in-source C, give A, B, C; duplicates are kept.
        /// </summary>
        public List<IPropertySource> GetAllInPropertySources()
        {
            List<IPropertySource> result = new List<IPropertySource>();
            result.AddRange(InPropertySources);
            foreach (var inPropertySource in InPropertySources)
            {
                foreach (var contractPropertySource in inPropertySource.ContractPropertySources.OfType<IConceptPropertySource>())
                {
                    result.AddRange(contractPropertySource.GetAllInPropertySources());
                }
            }

            return result;
        }

        public override IDirectProperty DefaultPropertyValueProperty
        {
            get
            {
                // Unlike the other root lookups, this one guards against a null root and then
                // falls back to the base value.
                IConceptPropertySource rootPropertySource = GetRootOfConceptPropertySourceHierarchy();
                if (rootPropertySource != null && rootPropertySource != this)
                {
                    return rootPropertySource.DefaultPropertyValueProperty;
                }

                return base.DefaultPropertyValueProperty;
            }
        }

        /// <summary>
        /// The first call subscribes this object to the shared definitions security data so that
        /// changes there are raised as right-changed events. The returned right is that shared
        /// value, so every concept property source gets the same answer.
        /// </summary>
        public Right? CalculateRight()
        {
            if (_rightChangedEventProvider == null)
            {
                _rightChangedEventProvider = new ModelObjectRightChangedEventProvider(SubscriptionsManager, this);
                _rightChangedEventProvider.SubscribeFor(_registry.DefinitionsSecurity.Data);
            }

            return _registry.DefinitionsSecurity.Data.Right;
        }

        public override CoreObjectIdentifier UniqueValuesAreaKeyId
        {
            get
            {
                // An inherited source reports its root's key, so values checked for uniqueness
                // share one area across the hierarchy.
                IConceptPropertySource rootPropertySource = GetRootOfConceptPropertySourceHierarchy();
                if (rootPropertySource != this)
                {
                    return rootPropertySource.UniqueValuesAreaKeyId;
                }

                return base.UniqueValuesAreaKeyId;
            }
        }

        public override IUniqueConceptPropertyValue CreateUniqueConceptPropertyValue(Guid signature, int hash, ITablePropertyValue tablePropertyValue)
        {
            // Unique values are created on the root, matching the area key taken from the root
            // above.
            IConceptPropertySource rootPropertySource = GetRootOfConceptPropertySourceHierarchy();
            if (rootPropertySource != this)
            {
                return rootPropertySource.CreateUniqueConceptPropertyValue(signature, hash, tablePropertyValue);
            }

            return base.CreateUniqueConceptPropertyValue(signature, hash, tablePropertyValue);
        }
        #endregion

        #region Derive
        // Виртуальный
        protected override bool DeriveIsDefaultEnabled()
        {
            // Example: an inherited source gives false even when the base allows defaults; the
            // IsInherited publisher added in SubscribeIsDefaultEnabled keeps this up to date.
            return base.DeriveIsDefaultEnabled() && !IsInherited;
        }

        // Виртуальный
        public override bool DeriveIsDefaultIfEmpty()
        {
            // Delegation needs the root to implement IContractPropertySourceInternal; otherwise
            // the base derivation runs on this source. SubscribeIsDefaultIfEmpty follows the same
            // choice, so values and subscriptions come from the same object.
            IConceptPropertySource rootPropertySource = GetRootOfConceptPropertySourceHierarchy();
            if (rootPropertySource != this)
            {
                if (rootPropertySource is IContractPropertySourceInternal contractSource)
                {
                    return contractSource.DeriveIsDefaultIfEmpty();
                }
            }

            return base.DeriveIsDefaultIfEmpty();
        }

        /// <summary>
        /// False when there is no PropertySource or no owner contract, and false when the owner
        /// contract is this source's own concept.
        /// </summary>
        private bool DeriveIsInherited()
        {
            IContract propertySourceContract = PropertySource?.OwnerContract;
            return propertySourceContract != null && propertySourceContract != Concept;
        }

        // Виртуальный
        protected override bool DeriveIsMandatoryEnabled()
        {
            return base.DeriveIsMandatoryEnabled() && !IsInherited;
        }

        // Виртуальный
        public override bool DeriveIsMandatory()
        {
            IConceptPropertySource rootPropertySource = GetRootOfConceptPropertySourceHierarchy();
            if (rootPropertySource != this)
            {
                if (rootPropertySource is IContractPropertySourceInternal contractSource)
                {
                    return contractSource.DeriveIsMandatory();
                }
            }

            return base.DeriveIsMandatory();
        }

        // Виртуальный
        protected override bool DeriveIsUniqueEnabled()
        {
            // IsInherited is checked first, so the base derivation is not evaluated for inherited
            // sources.
            return !IsInherited && base.DeriveIsUniqueEnabled();
        }

        // Виртуальный
        public override bool DeriveIsUnique()
        {
            IConceptPropertySource rootPropertySource = GetRootOfConceptPropertySourceHierarchy();
            if (rootPropertySource != this)
            {
                if (rootPropertySource is IContractPropertySourceInternal contractSource)
                {
                    return contractSource.DeriveIsUnique();
                }
            }

            return base.DeriveIsUnique();
        }

        // Виртуальный
        protected override IMeasureUnit DeriveDefaultMeasureUnit()
        {
            // The root's DefaultMeasureUnit property is read here, not its derive method, so
            // whatever the root resolves applies to every inheritor.
            IConceptPropertySource rootPropertySource = GetRootOfConceptPropertySourceHierarchy();
            if (rootPropertySource != this)
            {
                return rootPropertySource.DefaultMeasureUnit;
            }

            return base.DeriveDefaultMeasureUnit();
        }

        // Виртуальный
        protected override bool ReverseDeriveDefaultMeasureUnit(IMeasureUnit value)
        {
            // Inherited sources reject setting a measure unit by returning false; only the root's
            // unit can be changed.
            if (IsInherited)
            {
                return false;
            }

            return base.ReverseDeriveDefaultMeasureUnit(value);
        }
        #endregion

        #region Subscribe
        protected override ContractPropertySourceOptions GetAvailableOptions()
        {
            // Options come from the definition of the last property source in the PropertySource
            // chain, not from PropertySource itself.
            return PropertySource.GetLastPropertySource().Definition.AvailableConceptPropertySourceOptions;
        }

        protected override Dictionary<IContractPropertySource, IList<IPropertyOwner>> GetAllRealizers()
        {
            List<IConceptPropertySource> inheritors = GetInheritors();
            // Each inheritor is added with the realizers of its concept. Dictionary.Add throws if
            // an inheritor is already a key in the base result.
            Dictionary<IContractPropertySource, IList<IPropertyOwner>> result = base.GetAllRealizers();
            foreach (var inheritor in inheritors)
            {
                result.Add(inheritor, ((IContract)inheritor.Concept).ContractRealizer.ToList());
            }

            return result;
        }

        // Виртуальный
        protected override IList<IPublisher> SubscribeIsDefaultEnabled()
        {
            IList<IPublisher> result = base.SubscribeIsDefaultEnabled();
            // Lets IsDefaultEnabled recompute when IsInherited changes; the mandatory and unique
            // variants below do the same.
            result.Add(new MemberProxy(this, "IsInherited"));
            return result;
        }
        
        // Виртуальный
        public override IList<IPublisher> SubscribeIsDefaultIfEmpty()
        {
            IConceptPropertySource rootPropertySource = GetRootOfConceptPropertySourceHierarchy();
            if (rootPropertySource != this)
            {
                if (rootPropertySource is IContractPropertySourceInternal contractSource)
                {
                    return contractSource.SubscribeIsDefaultIfEmpty();
                }
            }

            return base.SubscribeIsDefaultIfEmpty();
        }
        
        // Виртуальный
        protected override IList<IPublisher> SubscribeIsMandatoryEnabled()
        {
            IList<IPublisher> result = base.SubscribeIsMandatoryEnabled();
            result.Add(new MemberProxy(this, "IsInherited"));
            return result;
        }
        
        // Виртуальный
        public override IPublisher SubscribeIsMandatory()
        {
            // Subscriptions follow the same root choice as DeriveIsMandatory, so the published
            // value and its derivation come from one object.
            IConceptPropertySource rootPropertySource = GetRootOfConceptPropertySourceHierarchy();
            if (rootPropertySource != this)
            {
                if (rootPropertySource is IContractPropertySourceInternal contractSource)
                {
                    return contractSource.SubscribeIsMandatory();
                }
            }

            return base.SubscribeIsMandatory();
        }
        
        // Виртуальный
        protected override IList<IPublisher> SubscribeIsUniqueEnabled()
        {
            IList<IPublisher> result = base.SubscribeIsUniqueEnabled();
            result.Add(new MemberProxy(this, "IsInherited"));
            return result;
        }
        
        // Виртуальный
        public override IPublisher SubscribeIsUnique()
        {
            IConceptPropertySource rootPropertySource = GetRootOfConceptPropertySourceHierarchy();
            if (rootPropertySource != this)
            {
                if (rootPropertySource is IContractPropertySourceInternal contractSource)
                {
                    return contractSource.SubscribeIsUnique();
                }
            }

            return base.SubscribeIsUnique();
        }

        // Виртуальный
        protected override IList<IPublisher> SubscribeDefaultMeasureUnit()
        {
            IList<IPublisher> result = base.SubscribeDefaultMeasureUnit();
            // The root's InnerMeasureUnit publisher is added only when the base reports publishers
            // of its own; the root may be this source itself.
            if (result.Count > 0)
            {
                IConceptPropertySource rootPropertySource = GetRootOfConceptPropertySourceHierarchy();
                result.Add(new MemberProxy(rootPropertySource, "InnerMeasureUnit"));
            }
            return result;
        }
        #endregion

        private IConceptPropertySource GetInheritedFrom(IConcept concept)
        {
            if (concept == null)
            {
                return null;
            }

            // The concept searches for its own property source that this source was inherited into
            // or from; null concepts are handled above.
            return concept.GetInheritedFromConceptPropertySource(this);
        }

        public override string ToString()
        {
            // The tripled braces emit literal braces around Id; for example
            // [ConceptPropertySource] "Diameter" {id}.
            return $"[{GetType().Name}] \"{DisplayName}\" {{{Id}}}";
        }

        /// <summary>
        /// В запрос Query добавляем условие на вычисление только по перечисленным свойствам.
        /// </summary>
        /// <param name="query">Запрос, в который надо добавить условие на вычисление только по перечисленным свойствам</param>
        /// <param name="conceptPropertySourceIds">Только по этим свойствам будет производиться вычисление значения</param>
        public static void ModifySearchQuery(ISearchQuery query, ISet<CoreObjectIdentifier> conceptPropertySourceIds)
        {
            // Null means no filter, so values are computed for all sources.
            if (conceptPropertySourceIds == null)
            {
                return;
            }

            // Several identifiers use an In comparison and a single one uses Equal. An empty set
            // reaches First, which throws InvalidOperationException.
            if (conceptPropertySourceIds.Count > 1)
            {
                query.Where(typeof(ContractPropValueData), "ContractPropertySource", ComparisonMethod.In, conceptPropertySourceIds);
            }
            else
            {
                query.Where(typeof(ContractPropValueData), "ContractPropertySource", ComparisonMethod.Equal, conceptPropertySourceIds.First());
            }
        }

        public override void CompleteCreate()
        {
            // The base must finish creating this source first, because the nested sources are
            // created with this source as their parent list.
            base.CompleteCreate();
            CreateNestedContractPropertySources();
        }

        private void CreateNestedContractPropertySources()
        {
            // Only table properties get nested sources, one for each column of the table
            // definition.
            if (PropertySource.Definition is ITablePropertyDefinition tableDefinition)
            {
                tableDefinition.CreateNestedContractPropertySources(new List<IContractPropertySource> { this }, tableDefinition.Columns);
            }
        }
    }
}

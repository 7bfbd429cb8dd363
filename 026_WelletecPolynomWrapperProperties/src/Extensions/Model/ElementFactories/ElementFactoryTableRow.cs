/*
 * Represents one row of an element-factory table as a model object over an
 * IElementFactoryTableRowData record. Most link and property-owner operations are forwarded to two
 * behavior objects that the constructor builds from the registry. Five collections are calculated
 * members instead: each pairs a Derive method, which computes the items, with a Subscribe method,
 * which lists the publishers whose changes should trigger recalculation. The row's AbsoluteCode
 * joins the parent table's code with the row Guid, and every recomputation is pushed down to the
 * rows of the 2D and 3D viewpoint tables. Rights come from the group that owns the parent factory,
 * and a fixed set of data member changes is re-raised as property-changed notifications.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories
{
    /// <summary>
    /// Combines the ModelObject base, which owns Data and the subscriptions manager, with delegated
    /// link and property-value behaviors and a few members computed locally for rows.
    /// </summary>
    public class ElementFactoryTableRow : ModelObject, IElementFactoryTableRow
    {
        /// <summary>
        /// Source of the package registries and object factories used to build behaviors, related
        /// model objects and viewpoint tables.
        /// </summary>
        private readonly IPropertiesModelRegistry _registry;
        private readonly ILinkableBehavior _linkableBehavior;
        private readonly IPropertyValueOwnerBehavior _propertyValueOwnerBehavior;

        /// <summary>
        /// Stays null until CalculateRight first finds an owning group, and is then kept for the
        /// life of the row.
        /// </summary>
        private ModelObjectRightChangedEventProvider _rightChangedEventProvider;

        /// <summary>
        /// Read through the registry on every access rather than cached, and used by all five
        /// calculated collections below.
        /// </summary>
        protected IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;
        /// <summary>
        /// Each calculated member is held weakly and passed by ref to
        /// EnsureCalculatedCollectionMember, so the factory can store the member it hands back in
        /// the same field.
        /// </summary>
        private WeakReference<ICalculatedCollectionMember<ILink>> _linksMember;
        private WeakReference<ICalculatedCollectionMember<ILink>> _linksIncludingEmptyMember;
        private WeakReference<ICalculatedCollectionMember<IConcept>> _autoAppointedConceptsMember;
        private WeakReference<ICalculatedCollectionMember<IOwnerScope>> _scopesMember;
        private WeakReference<ICalculatedCollectionMember<IProperty>> _coreProperties;

        /// <summary>
        /// _registry is assigned first because both behavior factories are reached through it;
        /// until both behaviors exist, none of the forwarding members can work.
        /// </summary>
        public ElementFactoryTableRow(IElementFactoryTableRowData data, ISubscriptionsManager subscriptionsManager, IPropertiesModelRegistry registry)
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
            // Both behaviors receive this row itself, so their collections and operations act on
            // this row's data.
            _propertyValueOwnerBehavior = _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreatePropertyValueOwnerBehavior(this);
            _linkableBehavior = _registry.LinksPackageRegistry.ModelObjectsFactory.CreateLinkableBehavior(this);
        }

        /// <summary>
        /// Class id string that names the row's data class, used for locating this kind of object.
        /// </summary>
        public static string LocationClassId => "ElementFactoryTableRowData";

        /// <summary>
        /// Runtime class of the data type, exposed statically alongside LocationClassId.
        /// </summary>
        public static IRunTimeClass LocationDataRunTimeClass => ElementFactoryTableRowData.RunTimeClass();

        /// <summary>
        /// Explicit implementation that exposes the same typed Data object under the property-owner
        /// interface.
        /// </summary>
        IPropertyValueOwnerData IPropertyOwner.Data => Data;

        /// <summary>
        /// A factory table row never has a linked element, so this is always null.
        /// </summary>
        public IElement LinkedElement => null;

        /// <summary>
        /// Walks table, factory and group without null checks, so it needs the parent table and its
        /// factory to exist; CalculateRight walks the same chain with null-conditional operators.
        /// </summary>
        public IGroup OwnerGroup => ElementFactoryTable.ElementFactory.Group;

        #region ILinkable

        /// <summary>
        /// Raw stored links taken from the linkable behavior, including links that have no
        /// instances.
        /// </summary>
        public IModelCollection<ILink> LinksStored => _linkableBehavior.LinksStored;

        /// <summary>
        /// Filtered, sorted view of LinksStored that is recalculated whenever one of the publishers
        /// from SubscribeLinks changes.
        /// </summary>
        public IModelCollection<ILink> Links => MembersFactory.EnsureCalculatedCollectionMember(
            ref _linksMember, this, DeriveLinks, SubscribeLinks, nameof(Links)).Collection;

        /// <summary>
        /// Keeps only links that have at least one linked instance and orders them by the name of
        /// their definition end; for example, stored links with ends "Zone" (2 instances), "Axis"
        /// (0) and "Base" (1) yield Base, then Zone.
        /// </summary>
        private IEnumerable<ILink> DeriveLinks() =>
            LinksStored.Where(t => t.LinkedInstances.Any()).OrderBy(item => item.LinkDefinitionEnd.Name);

        /// <summary>
        /// Lists every input DeriveLinks reads: the stored collection for additions and removals,
        /// each end's Name for the sort order, and each link's LinkedInstances for the emptiness
        /// filter.
        /// </summary>
        private IList<IPublisher> SubscribeLinks()
        {
            var result = new List<IPublisher>
            {
                LinksStored,
            };
            // A snapshot is taken because the stored links are enumerated twice below.
            var targetLinks = LinksStored.ToList();
            // Links without a definition end are skipped here, so no name proxy is built over a
            // null end.
            result.AddRange(
                    targetLinks.Where(
                        link => link.LinkDefinitionEnd != null)
                        .Select(item => new MemberProxy(item.LinkDefinitionEnd, nameof(ILinkDefinitionEnd.Name))));
            result.AddRange(targetLinks.Select(t => t.LinkedInstances));
            return result;
        }

        /// <summary>
        /// Unfiltered and unsorted, so it includes links with no instances.
        /// </summary>
        public IModelCollection<ILink> LinksIncludingEmptyAndUnordered => MembersFactory.EnsureCalculatedCollectionMember(
            ref _linksIncludingEmptyMember, this, DeriveLinksIncludingEmptyAndUnordered, SubscribeLinksIncludingEmptyAndUnordered, nameof(LinksIncludingEmptyAndUnordered)).Collection;

        /// <summary>
        /// Returns the stored collection as is, so only additions and removals in LinksStored can
        /// change the result.
        /// </summary>
        private IEnumerable<ILink> DeriveLinksIncludingEmptyAndUnordered() => LinksStored;

        /// <summary>
        /// Only the stored collection is subscribed to, because no filter or ordering depends on
        /// anything else.
        /// </summary>
        private IList<IPublisher> SubscribeLinksIncludingEmptyAndUnordered() => new List<IPublisher> { LinksStored };

        #endregion //ILinkable

        #region ILinkableNavigation

        /// <summary>
        /// Link navigation is delegated to the linkable behavior, which owns the stored links.
        /// </summary>
        public ILink EnsureRoleLinkDefEnd(ILinkDefinitionEnd obj) =>
            _linkableBehavior.EnsureRoleLinkDefEnd(obj);

        public ILink GetRoleLinkDefEnd(ILinkDefinitionEnd obj) =>
            _linkableBehavior.GetRoleLinkDefEnd(obj);

        public bool RemoveRoleLinkDefEnd(ILinkDefinitionEnd obj) =>
            _linkableBehavior.RemoveRoleLinkDefEnd(obj);

        /// <summary>
        /// Same lookup as GetRoleLinkDefEnd, kept under the navigation name.
        /// </summary>
        public ILink GetLink(ILinkDefinitionEnd linkDefinitionEnd) =>
            GetRoleLinkDefEnd(linkDefinitionEnd);

        /// <summary>
        /// Finds this row's own link for the opposite end of the given link's definition end; if
        /// the row has no such link, the result is null, otherwise the end builds the instance from
        /// both links.
        /// </summary>
        public ILinkInstance GetLinkInstance(ILink link)
        {
            var dynamicGroupElementsLinkDefinitionEnd = link.LinkDefinitionEnd;
            var groupElementClassLink = GetRoleLinkDefEnd(dynamicGroupElementsLinkDefinitionEnd.OtherEnd);
            if (groupElementClassLink == null)
            {
                return null;
            }
            return dynamicGroupElementsLinkDefinitionEnd.GetLinkMember(link, groupElementClassLink);
        }

        public ILinkInstance GetLinkInstance(ILinkable otherLinkable, ILinkDefinitionEnd linkDefinitionEnd)
            => _linkableBehavior.GetLinkInstance(otherLinkable, linkDefinitionEnd);

        #endregion //ILinkableNavigation

        #region IPropertyOwner

        /// <summary>
        /// Both the getter and the setter pass straight through to the property-value behavior, so
        /// the hash lives there and not in this row.
        /// </summary>
        public int Hash
        {
            get => _propertyValueOwnerBehavior.Hash;
            set
            {
                _propertyValueOwnerBehavior.Hash = value;
            }
        }

        public IModelCollection<IContract> AllContracts => _propertyValueOwnerBehavior.AllContracts;

        public IModelCollection<IContract> RealizedContract => _propertyValueOwnerBehavior.RealizedContract;

        public IModelCollection<IContract> RealizedContracts => _propertyValueOwnerBehavior.RealizedContracts;

        /// <summary>
        /// Concepts appointed automatically, recalculated from the parent table's effective
        /// appointed concepts.
        /// </summary>
        public IModelCollection<IConcept> AutoAppointedConcepts => MembersFactory.EnsureCalculatedCollectionMember(
            ref _autoAppointedConceptsMember, this, DeriveAutoAppointedConcepts, SubscribeAutoAppointedConcepts, nameof(AutoAppointedConcepts)).Collection;

        /// <summary>
        /// Always returns an empty collection.
        /// </summary>
        [Obsolete("В чистовой версии этот член класса больше не будет! Используйте AppointedConcepts[].AppointedFormulas")]
        public IModelCollection<IAppointedFormula> AutoAppointedFormulas => GetEmptyCollection<IAppointedFormula>();

        public IModelCollection<IContractRealization> ContractRealization => _propertyValueOwnerBehavior.ContractRealization;

        public IModelCollection<IContractPropertySource> ContractPropertySource => _propertyValueOwnerBehavior.ContractPropertySource;

        public IModelCollection<IContractPropValue> ContractPropValueData => _propertyValueOwnerBehavior.ContractPropValueData;

        public IModelCollection<IContractPropertySource> DirectFormulaSource => _propertyValueOwnerBehavior.DirectFormulaSource;

        public IModelCollection<IConcept> InheritedConcepts => _propertyValueOwnerBehavior.InheritedConcepts;

        public IModelCollection<IOwnerFormula> OwnerFormulaData => _propertyValueOwnerBehavior.OwnerFormulaData;

        public IModelCollection<IPropertyImplementation> PropertyImplementationData => _propertyValueOwnerBehavior.PropertyImplementationData;

        public IModelCollection<IPropertyQualifier> PropertyQualifier => _propertyValueOwnerBehavior.PropertyQualifier;

        /// <summary>
        /// Calculated scopes of this owner, taken from the owning group's concepts and the realized
        /// contracts.
        /// </summary>
        public IModelCollection<IOwnerScope> Scopes => MembersFactory.EnsureCalculatedCollectionMember(
            ref _scopesMember, this, DeriveScopes, SubscribeScopes, nameof(Scopes)).Collection;

        /// <summary>
        /// Builds the list in three passes: concepts appointed to the owning group, then all their
        /// super concepts, then realized contracts with their ancestors. For example, a group
        /// appointing X whose super concepts are Y and Z gives X, Y, Z, then the contract scopes.
        /// Nothing is deduplicated, so a concept reached by two passes appears twice.
        /// </summary>
        private IEnumerable<IOwnerScope> DeriveScopes()
        {
            var scopes = new List<IOwnerScope>();
            scopes.AddRange(OwnerGroup.AllAppointedConcepts.Select(s => s.Concept));
            scopes.AddRange(OwnerGroup.AllAppointedConcepts.SelectMany(s => s.Concept.AllSuperConcepts));
            scopes.AddRange(_propertyValueOwnerBehavior.GetRealizedContractsAndAllAncestorsForConcepts());
            return scopes;
        }

        /// <summary>
        /// Recalculates when the group itself, its Concepts collection, this row's OwnerGroup
        /// member or RealizedContracts raise a change.
        /// </summary>
        private IList<IPublisher> SubscribeScopes() => new List<IPublisher>
        {
            OwnerGroup, OwnerGroup.Concepts, new MemberProxy(this, nameof(OwnerGroup)), RealizedContracts,
        };

        #endregion //IPropertyOwner

        #region IPropertyValueOwner

        /// <summary>
        /// Property lists and lookups below are produced by the property-value behavior; the row
        /// adds no logic of its own.
        /// </summary>
        public List<IProperty> Properties => _propertyValueOwnerBehavior.Properties;

        public List<IProperty> GetProperties(OwnerPropertiesOptions options = OwnerPropertiesOptions.Default) =>
            _propertyValueOwnerBehavior.GetProperties(options);

        /// <summary>
        /// Plain flag stored on the row itself, not forwarded to the behavior.
        /// </summary>
        public bool Prefetched { get; set; }

        /// <summary>
        /// Rows have no tile image property, so this is always null.
        /// </summary>
        public IProperty TileImage => null;

        /// <summary>
        /// Contract realization, role and formula operations are all forwarded unchanged to the
        /// property-value behavior.
        /// </summary>
        public IContractRealization RealizeContract(IContract contract) =>
            _propertyValueOwnerBehavior.RealizeContract(contract);

        public bool DerealizeContract(IContract contract) =>
            _propertyValueOwnerBehavior.DerealizeContract(contract);

        public bool CanRealizeContract(IContract contract) =>
            _propertyValueOwnerBehavior.CanRealizeContract(contract);

        public bool CanDerealizeContract(IContract contract) =>
            _propertyValueOwnerBehavior.CanDerealizeContract(contract);

        public IContractRealization EnsureRoleRealizedContract(IContract obj) =>
            _propertyValueOwnerBehavior.EnsureRoleRealizedContract(obj);

        public IContractRealization GetRoleRealizedContract(IContract obj) =>
            _propertyValueOwnerBehavior.GetRoleRealizedContract(obj);

        public bool RemoveRoleRealizedContract(IContract obj) =>
            _propertyValueOwnerBehavior.RemoveRoleRealizedContract(obj);

        public IContractPropValue EnsureRoleContractPropertySource(IContractPropertySource obj) =>
            _propertyValueOwnerBehavior.EnsureRoleContractPropertySource(obj);

        public IContractPropValue GetRoleContractPropertySource(IContractPropertySource obj) =>
            _propertyValueOwnerBehavior.GetRoleContractPropertySource(obj);

        public bool RemoveRoleContractPropertySource(IContractPropertySource obj) =>
            _propertyValueOwnerBehavior.RemoveRoleContractPropertySource(obj);

        public IOwnerFormula EnsureRoleDirectFormulaSource(IContractPropertySource obj) =>
            _propertyValueOwnerBehavior.EnsureRoleDirectFormulaSource(obj);

        public IOwnerFormula GetRoleDirectFormulaSource(IContractPropertySource obj) =>
            _propertyValueOwnerBehavior.GetRoleDirectFormulaSource(obj);

        public bool RemoveRoleDirectFormulaSource(IContractPropertySource obj) =>
            _propertyValueOwnerBehavior.RemoveRoleDirectFormulaSource(obj);

        public IPropertyImplementation EnsureRolePropertyQualifier(IPropertyQualifier obj) =>
            _propertyValueOwnerBehavior.EnsureRolePropertyQualifier(obj);

        public IPropertyImplementation GetRolePropertyQualifier(IPropertyQualifier obj) =>
            _propertyValueOwnerBehavior.GetRolePropertyQualifier(obj);

        public bool RemoveRolePropertyQualifier(IPropertyQualifier obj) =>
            _propertyValueOwnerBehavior.RemoveRolePropertyQualifier(obj);

        public IOwnerProperties GetOwnerProperties(bool ignoreEvents) =>
            _propertyValueOwnerBehavior.GetOwnerProperties(ignoreEvents);

        public IOwnerProperties GetOwnerProperties(OwnerPropertiesOptions options, bool ignoreEvents)
            => _propertyValueOwnerBehavior.GetOwnerProperties(options, ignoreEvents);

        public IEnumerable<IConcept> GetHighIndependentBuiltinConcepts() =>
            _propertyValueOwnerBehavior.GetHighIndependentBuiltinConcepts();

        public IPropertyValue GetPropertyValue(string propDefCode) => _propertyValueOwnerBehavior.GetPropertyValue(propDefCode);

        public IProperty GetProperty(string propDefCode, IContract contract, bool ignoreEvents) => _propertyValueOwnerBehavior.GetProperty(propDefCode, contract, ignoreEvents);

        public IProperty GetProperty(IPropertyQualifier qualifier, bool ignoreEvents) => _propertyValueOwnerBehavior.GetProperty(qualifier, ignoreEvents);

        public List<IProperty> GetAllSuitableProperties(IPropertyQualifier qualifier, OwnerPropertiesOptions options) =>
            _propertyValueOwnerBehavior.GetAllSuitableProperties(qualifier, options);

        /// <summary>
        /// Ignores the property source and returns the row data's own right, so every property of
        /// the row shares one right.
        /// </summary>
        public Right GetRightForPropertyByContractPropertySource(IContractPropertySource contractPropertySource) => Data.Right;

        /// <summary>
        /// Matches the right above: only the row data is published as the source of right changes,
        /// whatever the property source.
        /// </summary>
        public IReadOnlyCollection<IPublisher> GetRightByContractPropertySourceChangedEventPublishers(IContractPropertySource contractPropertySource) =>
            new[] { Data };

        /// <summary>
        /// The protection byte is stored and read through the behavior, together with
        /// TryGetProtection and GetProtection.
        /// </summary>
        public void SetProtection(byte protection) => _propertyValueOwnerBehavior.SetProtection(protection);

        public bool TryGetProtection(out byte protection) =>
            _propertyValueOwnerBehavior.TryGetProtection(out protection);

        public IEnumerable<IContract> GetAllContracts(IConceptAppointer conceptAppointer = null) =>
            _propertyValueOwnerBehavior.GetAllContracts(conceptAppointer);

        public void ClonePropertyValue(IConceptPropertySource conceptPropertySource) =>
            _propertyValueOwnerBehavior.ClonePropertyValue(conceptPropertySource);

        public IAssignedPropValue GetAssignedPropValue(IPropertyQualifier propertyQualifier) =>
            _propertyValueOwnerBehavior.GetAssignedPropValue(propertyQualifier);

        /// <summary>
        /// Static assignment, deletion, cloning and copying of values are delegated unchanged;
        /// optional contract realization arguments default to null.
        /// </summary>
        public void StaticAssign(IContractPropertySource contractPropertySource, IPropertyValue propertyValue, IMeasureUnit measureUnit, IContractRealization contractRealization = null) =>
            _propertyValueOwnerBehavior.StaticAssign(contractPropertySource, propertyValue, measureUnit, contractRealization);

        public bool StaticAssignDirect(IConceptPropertySource conceptPropertySource, IPropertyValue propertyValue, IMeasureUnit measureUnit) =>
            _propertyValueOwnerBehavior.StaticAssignDirect(conceptPropertySource, propertyValue, measureUnit);

        public bool DeleteContractPropValueBy(IContractPropertySource conceptPropertySource) =>
            _propertyValueOwnerBehavior.DeleteContractPropValueBy(conceptPropertySource);

        public void ClonePropertyValues(IContract contract) => _propertyValueOwnerBehavior.ClonePropertyValues(contract);

        public void StaticDelete(IContractPropertySource conceptPropertySource, IContractRealization contractRealization = null) =>
            _propertyValueOwnerBehavior.StaticDelete(conceptPropertySource, contractRealization);

        public bool HasOriginImpl(IPropertyQualifier clonedPropertyQualifier) =>
            _propertyValueOwnerBehavior.HasOriginImpl(clonedPropertyQualifier);

        public IPropertyImplementation CreateClonedPropertyImpl(IPropertyQualifier originPropertyQualifier, IPropertyOwner targetPropertyOwner, IPropertyQualifier clonedPropertyQualifier) =>
            _propertyValueOwnerBehavior.CreateClonedPropertyImpl(originPropertyQualifier, targetPropertyOwner, clonedPropertyQualifier);

        public void StaticAssignLinked(IContractPropertySource contractPropertySource, IPropertyOwner destinationPropertyOwner) =>
            _propertyValueOwnerBehavior.StaticAssignLinked(contractPropertySource, destinationPropertyOwner);

        public void CopyPropertyValues(IPropertyOwner dstOwner) =>
            _propertyValueOwnerBehavior.CopyPropertyValues(dstOwner);

        public void AddDynamicProperty(IContractPropertySource contractPropertySource) => _propertyValueOwnerBehavior.AddDynamicProperty(contractPropertySource);

        /// <summary>
        /// Forwards to the behavior's GetManualContractRealization, so only realizations made
        /// manually on this owner are found.
        /// </summary>
        public IContractRealization GetContractRealization(IContract contract) => _propertyValueOwnerBehavior.GetManualContractRealization(contract);

        public byte GetProtection() => _propertyValueOwnerBehavior.GetProtection();

        public ISet<IContract> GetRealizedContracts() => _propertyValueOwnerBehavior.GetRealizedContracts();

        public void StaticDeleteLinked(IContractPropertySource conceptPropertySource) => _propertyValueOwnerBehavior.StaticDeleteLinked(conceptPropertySource);

        public bool Realizes(IContract contract) =>
            _propertyValueOwnerBehavior.Realizes(contract);

        public bool IsValueValidByUniqueness(IContractPropertySource contractPropertySource, IPropertyValue propValue, IMeasureUnit measureUnit, IContractRealization contractRealization = null) =>
            _propertyValueOwnerBehavior.IsValueValidByUniqueness(contractPropertySource, propValue, measureUnit, contractRealization);

        #endregion //IPropertyValueOwner

        /// <summary>
        /// Rows have no built-in concepts, so the high-independent lookup below starts from an
        /// empty list.
        /// </summary>
        private IList<IConcept> BuiltInConcepts() => Array.Empty<IConcept>();

        /// <summary>
        /// Starts from the high-independent concepts for the empty built-in list. Without a parent
        /// table that set is returned as is; otherwise it is combined with the table's
        /// auto-appointed concepts using Union, which drops duplicates.
        /// </summary>
        private IEnumerable<IConcept> DeriveAutoAppointedConcepts()
        {
            var builtInConcepts = _registry.ConceptsPackageRegistry.GetHighIndependentConcepts(BuiltInConcepts());

            if (ElementFactoryTable is null)
                return builtInConcepts;

            return builtInConcepts.Union(((IConceptAppointer)ElementFactoryTable).GetAutoAppointedConcepts());
        }

        /// <summary>
        /// Returns no publishers when there is no parent table. Otherwise it watches the table's
        /// EffectiveAppointedConcepts collection and the IsMandatory member of each concept in it.
        /// </summary>
        private IList<IPublisher> SubscribeAutoAppointedConcepts()
        {
            var result = new List<IPublisher>();

            if (ElementFactoryTable is null)
                return result;

            var concepts = ((IConceptAppointer)ElementFactoryTable).EffectiveAppointedConcepts;
            result.Add(concepts);
            result.AddRange(concepts.Select(t => new MemberProxy(t, nameof(t.IsMandatory))));

            return result;
        }

        /// <summary>
        /// Narrows the base Data to the row data type; the explicit interface member below returns
        /// this same object.
        /// </summary>
        public IElementFactoryTableRowData Data => (IElementFactoryTableRowData)base.Data;
        ICustomPropertyValueOwnerData IPropertyValueOwner.Data => Data;

        /// <summary>
        /// Obtained through the model-objects factory from the data reference on every read, not
        /// cached in a field.
        /// </summary>
        public IElementFactoryTable ElementFactoryTable
            => (IElementFactoryTable)_registry.ModelObjectsFactory.Create(Data.ElementFactoryTable);


        /// <summary>
        /// Both viewpoint tables are resolved the same way from the data on each read and may be
        /// null; UpdateAbsoluteCode allows for that.
        /// </summary>
        public IViewpointFactoryTable Viewpoint2dFactoryTable
            => (IViewpointFactoryTable)_registry.ModelObjectsFactory.Create(Data.Viewpoint2dFactoryTable);

        public IViewpointFactoryTable Viewpoint3dFactoryTable
            => (IViewpointFactoryTable)_registry.ModelObjectsFactory.Create(Data.Viewpoint3dFactoryTable);

        public IModelCollection<IDirectPropValue> DirectPropValueData => _propertyValueOwnerBehavior.DirectPropValueData;

        public IModelCollection<IPropertyDefinition> PropDef => _propertyValueOwnerBehavior.PropDef;


        /// <summary>
        /// The Id below is a separate value and does not take part in the code.
        /// </summary>
        public Guid Guid
        {
            get => Data.Guid;
            set
            {
                // The data is written before the code is rebuilt, because UpdateAbsoluteCode reads
                // the new Guid back through this property.
                Data.Guid = value;
                UpdateAbsoluteCode();
            }
        }

        /// <summary>
        /// Creation of both viewpoint tables is left to the element-factories package registry,
        /// which is given this row.
        /// </summary>
        public IViewpointFactoryTable CreateViewpoint2dFactoryTable() =>
            _registry.ElementFactoriesPackageRegistry.CreateViewpoint2dFactoryTable(this);

        public IViewpointFactoryTable CreateViewpoint3dFactoryTable() =>
            _registry.ElementFactoriesPackageRegistry.CreateViewpoint3dFactoryTable(this);

        /// <summary>
        /// Rows ignore property value changes; this handler does nothing.
        /// </summary>
        public void OnPropertyValueChanged(IPropertyValue oldPropertyValue, IPropertyValue newPropertyValue, IContract concept, IPropertyDefinition propDef)
        {
        }

        public IDirectPropValue EnsureRolePropDef(IPropertyDefinition obj) => _propertyValueOwnerBehavior.EnsureRolePropDef(obj);

        public IDirectPropValue GetRolePropDef(IPropertyDefinition obj) => _propertyValueOwnerBehavior.GetRolePropDef(obj);

        public bool RemoveRolePropDef(IPropertyDefinition obj) => _propertyValueOwnerBehavior.RemoveRolePropDef(obj);

        public IPropertyValue AssignPropertyValue(IPropertyDefinition propertyDefinition, IContract contract, IPropertyValueProxy proxy)
            => _propertyValueOwnerBehavior.AssignPropertyValue(propertyDefinition, contract, proxy);

        /// <summary>
        /// Deletion is delegated to the data object's PrivateDelete; nothing on the row or its
        /// behaviors is changed here.
        /// </summary>
        public void Delete()
            => Data.PrivateDelete();

        /// <summary>
        /// Returns the right of the group that owns the parent factory, or null if any link in that
        /// chain is missing. The first call that finds the group also subscribes a right-change provider to it.
        /// The subscription is made only once, so a group reached through a later call is not
        /// subscribed to.
        /// </summary>
        public Right? CalculateRight()
        {
            var targetGroup = ElementFactoryTable?.ElementFactory?.Group?.Data;

            if (_rightChangedEventProvider is null && targetGroup is not null)
            {
                // The provider is bound to this row and its subscriptions manager before it
                // subscribes to the group data.
                _rightChangedEventProvider = new ModelObjectRightChangedEventProvider(SubscriptionsManager, this);
                _rightChangedEventProvider.SubscribeFor(targetGroup);
            }

            return targetGroup?.Right;
        }

        /// <summary>
        /// Plain pass-through to the data; unlike Guid, setting it does not rebuild AbsoluteCode.
        /// </summary>
        public Guid Id
        {
            get => Data.Id;
            set => Data.Id = value;
        }

        /// <summary>
        /// The base handler runs first, then only Guid, AbsoluteCode and the two viewpoint tables
        /// are re-raised as property changes; any other member name is handled by the base alone.
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);

            switch (memberName)
            {
                case nameof(Guid):
                    OnPropertyChanged(nameof(Guid));
                    break;
                case nameof(AbsoluteCode):
                    OnPropertyChanged(nameof(AbsoluteCode));
                    break;
                case nameof(Viewpoint2dFactoryTable):
                    OnPropertyChanged(nameof(Viewpoint2dFactoryTable));
                    break;
                case nameof(Viewpoint3dFactoryTable):
                    OnPropertyChanged(nameof(Viewpoint3dFactoryTable));
                    break;
            }
        }

        public string AbsoluteCode
        {
            get => Data.AbsoluteCode;
            set
            {
                // Writes only when the value differs, so assigning the current code leaves the
                // data untouched.
                if (AbsoluteCode != value) Data.AbsoluteCode = value;
            }
        }

        /// <summary>
        /// Requires a parent table, because its code is read without a null check. The result is
        /// the table code, a colon and the Guid in default hyphenated form; for example, table code
        /// "FT" gives "FT:00000000-0000-0000-0000-000000000001". Afterwards the rows of both
        /// viewpoint tables are told, and a missing table is skipped through the null-conditional
        /// operator.
        /// </summary>
        public void UpdateAbsoluteCode()
        {
            AbsoluteCode = $"{ElementFactoryTable.AbsoluteCode}:{Guid}";
            NotifyRowsCodeChanged(Viewpoint2dFactoryTable?.ViewpointFactoryTableRows);
            NotifyRowsCodeChanged(Viewpoint3dFactoryTable?.ViewpointFactoryTableRows);
        }

        /// <summary>
        /// A null sequence means that viewpoint table does not exist, so there is nothing to
        /// notify.
        /// </summary>
        private void NotifyRowsCodeChanged(IEnumerable<IViewpointFactoryTableRow> viewpointFactoryTableRows)
        {
            if (viewpointFactoryTableRows == null)
            {
                return;
            }

            foreach (var viewpointFactoryTableRow in viewpointFactoryTableRows)
            {
                // Each viewpoint row is told in turn, so rows that build their own code from this
                // row's code can rebuild it.
                viewpointFactoryTableRow.OnElementFactoryTableRowCodeChanged();
            }
        }

        /// <summary>
        /// Rebuilds this row's code from the parent table's current code, which in turn notifies
        /// the viewpoint rows.
        /// </summary>
        public void OnElementFactoryTableCodeChanged()
        {
            UpdateAbsoluteCode();
        }

        /// <summary>
        /// The row's properties that belong to the parent table's core contract property sources.
        /// </summary>
        public IModelCollection<IProperty> CoreProperties => MembersFactory.EnsureCalculatedCollectionMember(
            ref _coreProperties, this, DeriveCoreProperties, SubscribeCoreProperties, nameof(CoreProperties)).Collection;

        /// <summary>
        /// Takes every property of the row (OwnerPropertiesOptions.All) and keeps those whose
        /// contract property source is in the table's core set. For example, with core sources {A,
        /// B} and properties from A, C and B, the properties from A and B are kept, in their
        /// original order. As an iterator it runs only when enumerated and requires a parent table.
        /// </summary>
        private IEnumerable<IProperty> DeriveCoreProperties()
        {
            var coreContractPropertySources = ElementFactoryTable.CoreContractPropertySources;
            var result = from w in GetProperties(OwnerPropertiesOptions.All)
                         where coreContractPropertySources.Contains(w.ContractPropertySource)
                         select w;
            foreach (var item in result)
            {
                yield return item;
            }
        }

        /// <summary>
        /// Only the core sources collection is watched, so recalculation follows changes to which
        /// sources are core.
        /// </summary>
        private IList<IPublisher> SubscribeCoreProperties() => new IPublisher[] { ElementFactoryTable.CoreContractPropertySources };
        public LocationableObjectInfo LocationableObjectInfo { get; }
        /// <summary>
        /// A new locatable behavior is created through the common factory on every call and asked
        /// for the default location.
        /// </summary>
        public string GetDefaultLocation() => _registry.CommonModelRegistry.ModelObjectsFactory.CreateLocateableApiObjectBehavior(this).GetDefaultLocation();

        #region ILinkable

        /// <summary>
        /// Explicit ILinkable implementation that exposes the same typed Data object.
        /// </summary>
        ILinkableData ILinkable.Data => Data;

        #endregion //ILinkable
    }
}

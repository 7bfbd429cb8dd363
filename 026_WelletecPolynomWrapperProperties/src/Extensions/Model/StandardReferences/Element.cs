/*
 * Wraps one catalog element's data object (IElementData) as a model object that groups can own. It
 * exposes the element's links, documents, viewpoints, string attributes, serial numbers,
 * applicability and unique id. Most collections are lazily created members from the members
 * factory, and each pairs a Derive or Calculate method that builds the contents with a Subscribe
 * or Get…Publishers method that lists the publishers whose changes should trigger recalculation.
 * Writes go to the data object, while behaviors and factories taken from the shared registry in
 * the constructor handle serial numbers, unique ids, links and security. Moving and copying keep
 * serial numbers, contracts, links, documents, viewpoints and name uniqueness consistent with the
 * new location.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.Table;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Concurrency;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Sequences;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Applicability;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.FullText;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.Exceptions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Recent;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences
{
    /// <summary>
    /// Many interface members below are explicit re-exposures of the same Data object under
    /// different data interfaces, so a single IElementData must implement all of them.
    /// </summary>
    public class Element : GroupPropertyOwner, 
        IElement
    {
        /// <summary>
        /// These four are created once in the constructor and never replaced. The matching public
        /// members forward to them, so their behavior is defined by the registry's factories.
        /// </summary>
        private readonly IAbleToHaveUniqueIdBehavior _ableToHaveUniqueIdBehavior;
        private readonly ILinkableBehavior _linkableBehavior;
        private readonly IPropertiesModelRegistry _registry;
        private readonly ISerialNumberOwnerBehavior _serialNumberOwnerBehavior;
        /// <summary>
        /// The weak-reference fields are passed by ref to the members factory's Ensure methods,
        /// which keep the cached member in them. Because they are weak, the garbage collector may
        /// reclaim a member that nothing else holds.
        /// </summary>
        private WeakReference<ICalculatedCollectionMember<IOwnedDocument>> _allDocumentsMember;
        private WeakReference<ICalculatedCollectionMember<ILinkDefinitionEnd>> _availableComparingConditionDefinitionEnds;
        private WeakReference<IList<IConcept>> _builtInConcepts;
        private WeakReference<IStoredCollectionMember<IDocument>> _documentMember;
        /// <summary>
        /// Created on first use of ElementSecurity and then kept for the object's lifetime.
        /// </summary>
        private IElementSecurity _elementSecurity;
        private WeakReference<ICalculatedCollectionMember<IStringAttribute>> _extraLocationsCalculator;
        private WeakReference<ICalculatedCollectionMember<ILinkDefinitionEnd>> _linkableEndsMember;
        private WeakReference<ICalculatedCollectionMember<ILinkScope>> _linkableScopesMember;
        private WeakReference<ICalculatedCollectionMember<ILink>> _linksIncludingEmptyMember;
        private WeakReference<ICalculatedCollectionMember<ILink>> _linksMember;
        private WeakReference<IStoredCollectionMember<IOwnedDocument>> _ownerDocumentsDataMember;
        private WeakReference<IStoredCollectionMember<IStringAttribute>> _stringAttributesMember;
        /// <summary>
        /// Unlike the collection members, this is held strongly once created, through
        /// TileImageMember.
        /// </summary>
        private ICalculatedMember<IProperty> _tileImageMember;
        /// <summary>
        /// Built once by TileImageProperties and refreshed on every read of that property.
        /// </summary>
        private Ownership.OwnerProperties.OwnerProperties _tileImageProperties;
        private WeakReference<IStoredCollectionMember<IViewpointItem>> _viewpointItemDataMember;
        private WeakReference<IStoredCollectionMember<IViewpoint>> _viewpointMember;
        private WeakReference<ICalculatedCollectionMember<IViewpoint>> _viewpointsMember;


        /// <summary>
        /// The base constructor runs first. _registry must be assigned before the behavior
        /// factories are reached through it, and each behavior receives this element, which is only
        /// partly built at that point.
        /// </summary>
        public Element(IElementData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) :
            base(data, registry, subscriptionsManager)
        {
            // The registry is the single source of every package factory and shared service this
            // class uses.
            _registry = registry;
            _serialNumberOwnerBehavior = _registry.SerialNumbersPackageRegistry.ModelObjectsFactory.CreateSerialNumberOwnerBehavior(this);
            _ableToHaveUniqueIdBehavior = _registry.ClassIdsPackageRegistry.ModelObjectsFactory.CreateAbleToHaveUniqueIdBehavior(this, _registry.ClassIdsPackageRegistry);
            _linkableBehavior = _registry.LinksPackageRegistry.ModelObjectsFactory.CreateLinkableBehavior(this);
        }
        /// <summary>
        /// Evaluates to the literal class name "ElementData".
        /// </summary>
        public static string LocationClassId => nameof(ElementData);
        public static IRunTimeClass LocationDataRunTimeClass => ElementData.RunTimeClass();

        /// <summary>
        /// Concept under which the name, description and unique id conceptual properties are
        /// created.
        /// </summary>
        private IConcept ClassificationItemConcept => _registry.ConceptsPackageRegistry.ElementConcept;

        /// <summary>
        /// Created lazily. DeriveTileImage supplies the value, and SubscribeTileImage makes it
        /// recalculate when TileImageProperties publishes a change.
        /// </summary>
        private ICalculatedMember<IProperty> TileImageMember => _tileImageMember ??=
                MembersFactory.CreateCalculatedMemberWeakObject<IProperty>(this, DeriveTileImage, "TileImage",
                    SubscribeTileImage);
        /// <summary>
        /// The calculator returns the whole StringAttributes collection and listens to it, so this
        /// shows every string attribute of the element, including those added by AddExtraLocation.
        /// </summary>
        public IModelCollection<IStringAttribute> ExtraLocations => _registry.CommonModelRegistry.MembersFactory.EnsureCalculatedCollectionMember(ref _extraLocationsCalculator,
            this, CalculateExtraLocations, GetExtraLocationsPublishers, "ExtraLocations").Collection;

        
        /// <summary>
        /// Walks this element's linked properties (GetOwnerProperties(false) filtered by IsLinked)
        /// and copies each link-derived value onto dstOwner. The cast throws if a linked property
        /// is not an IConceptualProperty. Only properties whose link definition end is multiple are
        /// copied, and a property with no linked item is skipped. The callback parameter is not
        /// used in the body.
        /// </summary>
        public void CopyLinkedPropertyValues(IPropertyOwner dstOwner, ICheckProtectionCallback callback)
        {
            foreach (var property in GetOwnerProperties(false).Properties.Where(t => t.IsLinked).Cast<IConceptualProperty>())
            {
                var contractPropertySource = property.ContractPropertySource;
                var contractPropertySourceDef = contractPropertySource.PropertySource;
                var linkDefEnd = contractPropertySourceDef.LinkDefinitionEnd;

                if (linkDefEnd.IsMultiple)
                {
                    ILinkable linkedItem = linkDefEnd.GetLinkedPropertyElement(this, contractPropertySource);
                    if (linkedItem != null)
                    {
                        dstOwner.StaticAssignLinked(contractPropertySource, linkedItem.LinkedElement);
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns this element's link for the given end, or whatever the linkable behavior returns
        /// when there is none.
        /// </summary>
        public ILink GetLink(ILinkDefinitionEnd linkDefinitionEnd)
        {
            return GetRoleLinkDefEnd(linkDefinitionEnd);
        }

        /// <summary>
        /// The given link belongs to the other side, so this element's own link is looked up for
        /// the opposite end. When this element has no link on that end the result is null;
        /// otherwise the end builds the instance from both links.
        /// </summary>
        public ILinkInstance GetLinkInstance(ILink link)
        {
            ILinkDefinitionEnd linkDefinitionEnd = link.LinkDefinitionEnd;
            ILink roleLink = GetRoleLinkDefEnd(linkDefinitionEnd.OtherEnd);
            return roleLink == null ? null : linkDefinitionEnd.GetLinkMember(link, roleLink);
        }

        public ILinkInstance GetLinkInstance(ILinkable otherLinkable, ILinkDefinitionEnd linkDefinitionEnd)
        {
            return _linkableBehavior.GetLinkInstance(otherLinkable, linkDefinitionEnd);
        }

        /// <summary>
        /// The cast relies on the base being constructed with the IElementData passed to this
        /// class's constructor.
        /// </summary>
        public new IElementData Data => (IElementData)base.Data;

        /// <summary>
        /// An element is its own linked element, and the other link participants resolve to an
        /// element through this property.
        /// </summary>
        public IElement LinkedElement => this;
        ILinkableData ILinkable.Data => Data;

        /// <summary>
        /// Narrows the base owner group to IGroup. Reading throws InvalidCastException if the base
        /// holds a multi-group that is not an IGroup.
        /// </summary>
        public new IGroup OwnerGroup
        {
            get => (IGroup)base.OwnerGroup;
            set => base.OwnerGroup = value;
        }

        /// <summary>
        /// Read from and written to the data object. The setter writes directly, then compares the
        /// read-back value with the old one, and only on a real change pushes the new value into
        /// ApplicabilityProperty. This keeps the property-value view in step without reassigning an
        /// unchanged value.
        /// </summary>
        public ApplicabilityKind Applicability
        {
            get => Data.Applicability;
            set
            {
                ApplicabilityKind oldValue = Applicability;
                SetApplicabilityDirectly(value);
                ApplicabilityKind newValue = Applicability;
                if (oldValue != newValue)
                {
                    ApplicabilityProperty.Assign(_registry.ApplicablePackageRegistry.GetEnumPropertyValueProxy(newValue));
                }
            }
        }

        /// <summary>
        /// The behavior may transform the incoming value in BeforeSetValueUniqueId before it is
        /// stored. AfterSetValueUniqueId runs only when the stored value actually changed, so
        /// assigning the current id again has no side effects.
        /// </summary>
        public string UniqueId
        {
            get => Data.UniqueId;
            set
            {
               var oldUniqueId = UniqueId;
               SetUniqueIdDirectly(_ableToHaveUniqueIdBehavior.BeforeSetValueUniqueId(value));
               var newUniqueId = UniqueId;
               if (oldUniqueId != newUniqueId)
               {
                   _ableToHaveUniqueIdBehavior.AfterSetValueUniqueId(newUniqueId);
               }
            }
        }

        /// <summary>
        /// Same Data object, exposed under the document-owner data interface.
        /// </summary>
        IDocumentOwnerData IDocumentOwner.Data => Data;

        /// <summary>
        /// Calculated from this element's own owned documents plus those of every group among
        /// AllParentNodes, filtered by the registry's main objects filter; see DeriveAllDocuments
        /// and SubscribeAllDocuments.
        /// </summary>
        public IModelCollection<IOwnedDocument> AllDocuments => MembersFactory.EnsureCalculatedCollectionMember(ref _allDocumentsMember,
            this, DeriveAllDocuments, SubscribeAllDocuments, "AllDocuments").Collection;

        /// <summary>
        /// Stored member backed directly by the data object's Document collection, so edits go
        /// straight to the data layer.
        /// </summary>
        public IModelCollection<IDocument> Documents => MembersFactory.EnsureStoredCollectionMember(ref _documentMember,
            Data.Document, this, "Documents").Collection;

        /// <summary>
        /// Wraps the data layer's role object for the document. A null document passes null to
        /// Data.EnsureRoleDocument, and what happens then is decided there.
        /// </summary>
        public IOwnedDocument EnsureRoleDocument(IDocument obj)
        {
            return _registry.DocumentsPackageRegistry.ModelObjectsFactory.CreateOwnerDocuments(Data.EnsureRoleDocument(obj?.Data));
        }

        /// <summary>
        /// Same wrapping as EnsureRoleDocument, but asks the data layer for an existing role
        /// instead of creating one.
        /// </summary>
        public IOwnedDocument GetRoleDocument(IDocument obj)
        {
            return _registry.DocumentsPackageRegistry.ModelObjectsFactory.CreateOwnerDocuments(Data.GetRoleDocument(obj?.Data));
        }

        /// <summary>
        /// Returns the data layer's result, presumably whether a role was removed.
        /// </summary>
        public bool RemoveRoleDocument(IDocument obj)
        {
            return Data.RemoveRoleDocument(obj?.Data);
        }

        /// <summary>
        /// Created on first access and then reused for the rights queries below.
        /// </summary>
        public IElementSecurity ElementSecurity => _elementSecurity ??=
            _registry.CatalogizationPackageRegistry.ModelObjectsFactory.CreateElementSecurity(this);

        /// <summary>
        /// Derived from the element's scopes through CalculateLinkableEnds with a fresh scope cache
        /// on each recalculation.
        /// </summary>
        public IModelCollection<ILinkDefinitionEnd> LinkableEnds => MembersFactory.EnsureCalculatedCollectionMember(ref _linkableEndsMember,
            this, DeriveLinkableEnds, SubscribeLinkableEnds, "LinkableEnds").Collection;

        
        /// <summary>
        /// Each linkable end contributes all of its scopes, so a scope shared by several ends
        /// appears once per end.
        /// </summary>
        public IModelCollection<ILinkScope> LinkableScopes => MembersFactory.EnsureCalculatedCollectionMember(ref _linkableScopesMember,
            this, DeriveLinkableScopes, SubscribeLinkableScopes, "LinkableScopes").Collection;

        /// <summary>
        /// Only the links stored on this element itself. Links and LinksIncludingEmptyAndUnordered
        /// also pull in links stored on multi-cataloged items.
        /// </summary>
        public IModelCollection<ILink> LinksStored => _linkableBehavior.LinksStored;

        /// <summary>
        /// Union of own and multi-cataloged stored links, with no filtering or sorting; used when
        /// copying links.
        /// </summary>
        public IModelCollection<ILink> LinksIncludingEmptyAndUnordered => MembersFactory.EnsureCalculatedCollectionMember(ref _linksIncludingEmptyMember,
            this, DeriveLinksIncludingEmptyAndUnordered, SubscribeLinksIncludingEmptyAndUnordered,
            "LinksIncludingEmptyAndUnordered").Collection;

        /// <summary>
        /// The three role-link methods forward to the linkable behavior, which owns link storage.
        /// </summary>
        public ILink EnsureRoleLinkDefEnd(ILinkDefinitionEnd obj)
        {
            return _linkableBehavior.EnsureRoleLinkDefEnd(obj);
        }

        public ILink GetRoleLinkDefEnd(ILinkDefinitionEnd obj)
        {
            return _linkableBehavior.GetRoleLinkDefEnd(obj);
        }

        public bool RemoveRoleLinkDefEnd(ILinkDefinitionEnd obj)
        {
            return _linkableBehavior.RemoveRoleLinkDefEnd(obj);
        }

        /// <summary>
        /// Links that have at least one linked instance, ordered by end name; see DeriveLinks and
        /// SubscribeLinks.
        /// </summary>
        public IModelCollection<ILink> Links => MembersFactory.EnsureCalculatedCollectionMember(ref _linksMember,
            this, DeriveLinks, SubscribeLinks, "Links").Collection;

        /// <summary>
        /// The stored Viewpoint collection sorted by name; it is recalculated when that collection
        /// publishes a change.
        /// </summary>
        public IModelCollection<IViewpoint> Viewpoints => MembersFactory.EnsureCalculatedCollectionMember(ref _viewpointsMember,
            this, DeriveViewpoints, SubscribeViewpoints, "Viewpoints").Collection;

        /// <summary>
        /// Stored member over the data object's owned-document records. DeriveAllDocuments reads it
        /// for this element's own documents.
        /// </summary>
        public IModelCollection<IOwnedDocument> OwnerDocumentsData => MembersFactory.EnsureStoredCollectionMember(ref _ownerDocumentsDataMember,
            Data.OwnedDocumentData, this, "OwnerDocumentsData").Collection;

        ISerialNumberOwnerData ISerialNumberOwner.Data => Data;

        /// <summary>
        /// The getter builds a new wrapper around the data value on every read. The setter stores
        /// the wrapped data, and null clears it.
        /// </summary>
        public ISerialNumbers SerialNumbers
        {
            get => _registry.SerialNumbersPackageRegistry.ModelObjectsFactory.CreateSerialNumbers(Data.SerialNumbers);
            set => Data.SerialNumbers = value?.Data;
        }

        IStringAttributeOwnerData IStringAttributeOwner.Data => Data;

        /// <summary>
        /// Stored member over the data object's string attributes. ExtraLocations is calculated
        /// from it.
        /// </summary>
        public IModelCollection<IStringAttribute> StringAttributes => MembersFactory.EnsureStoredCollectionMember(ref _stringAttributesMember,
            Data.StringAttributes, this, "StringAttributes").Collection;

        /// <summary>
        /// Attaching is done by setting the attribute's owner, not by inserting into
        /// StringAttributes.
        /// </summary>
        public void AddStringAttribute(IStringAttribute attribute)
        {
            attribute.StringAttributeOwner = this;
        }

        /// <summary>
        /// Stored viewpoints of this element. DeriveViewpoints sorts them, and the copy code
        /// iterates them.
        /// </summary>
        public IModelCollection<IViewpoint> Viewpoint => MembersFactory.EnsureStoredCollectionMember(ref _viewpointMember,
            Data.Viewpoint, this, "Viewpoint").Collection;

        /// <summary>
        /// LinkableEnds narrowed to ends whose definition has at least one comparing condition
        /// definition.
        /// </summary>
        public IModelCollection<ILinkDefinitionEnd> AvailableLinkDefinitionEndsForCompatibilitySearch => MembersFactory.EnsureCalculatedCollectionMember(
            ref _availableComparingConditionDefinitionEnds, this,
            DeriveAvailableLinkDefinitionEndsForCompatibilitySearch,
            SubscribeAvailableLinkDefinitionEndsForCompatibilitySearch,
            "AvailableLinkDefinitionEndsForCompatibilitySearch").Collection;

        /// <summary>
        /// The viewpoint role methods mirror the document role methods, using the viewpoint package
        /// factory to wrap the data layer's role item.
        /// </summary>
        public IViewpointItem EnsureRoleViewpoint(IViewpoint obj)
        {
            return _registry.ViewpointPackageRegistry.ModelObjectsFactory.CreateViewpointItem(Data.EnsureRoleViewpoint(obj?.Data));
        }

        public IViewpointItem GetRoleViewpoint(IViewpoint obj)
        {
            return _registry.ViewpointPackageRegistry.ModelObjectsFactory.CreateViewpointItem(Data.GetRoleViewpoint(obj?.Data));
        }

        public bool RemoveRoleViewpoint(IViewpoint obj)
        {
            return Data.RemoveRoleViewpoint(obj?.Data);
        }

        
        /// <summary>
        /// Stored member over the data object's viewpoint-item records.
        /// </summary>
        public IModelCollection<IViewpointItem> ViewpointItemData => MembersFactory.EnsureStoredCollectionMember(ref _viewpointItemDataMember,
            Data.ViewpointItemData, this, "ViewpointItemData").Collection;
        
        /// <summary>
        /// Creates the serial numbers through the registry first, then has the unique id behavior
        /// recalculate the id for this element.
        /// </summary>
        public void CompleteCreate()
        {
            SerialNumbers = _registry.SerialNumbersPackageRegistry.CreateSerialNumbers(this);
            RecalculateUniqueId();
        }

        /// <summary>
        /// Reads through the lazily created calculated member, so the value is cached until
        /// SubscribeTileImage's publisher changes.
        /// </summary>
        public override IProperty TileImage => TileImageMember.Value;

        /// <summary>
        /// After the base handling, changes that come through one of the built-in concepts are
        /// copied straight into the data object. The unique id and applicability definitions are
        /// recognised by reference equality. Direct setters are used so that the property is not
        /// assigned back again, as the public setters would do. A null unique id value stores null,
        /// and a non-null value that is not a string value throws on the cast.
        /// </summary>
        public override void OnPropertyValueChanged(IPropertyValue oldPropertyValue, IPropertyValue newPropertyValue, IContract concept, IPropertyDefinition propDef)
        {
            base.OnPropertyValueChanged(oldPropertyValue, newPropertyValue, concept, propDef);
            if (BuiltInConcepts().Contains(concept))
            {
                if (propDef == _registry.PropertyDefinitionsPackageRegistry.UniqueIdPropDef)
                {
                    SetUniqueIdDirectly(((IStringPropertyValue)newPropertyValue)?.Value);
                }
                else if (propDef == _registry.PropertyDefinitionsPackageRegistry.ApplicabilityPropDef)
                {
                    SetApplicabilityDirectly(_registry.ApplicablePackageRegistry.GetApplicabilityKind(newPropertyValue));
                }
            }
        }
        
        /// <summary>
        /// Builds a new conceptual property object on every read.
        /// </summary>
        public IConceptualProperty UniqueIdProperty => CreateClassificationItemConceptualProperty(_registry.PropertyDefinitionsPackageRegistry.UniqueIdPropDef);

        public void RecalculateUniqueId()
        {
            _ableToHaveUniqueIdBehavior.RecalculateUniqueId();
        }

        /// <summary>
        /// The getter creates the special owner-properties object once, with the registry's current
        /// protection callback, and calls Refresh(true) on every read. Each access can therefore do
        /// refresh work.
        /// </summary>
        public Ownership.OwnerProperties.OwnerProperties TileImageProperties
        {
            get
            {
                if (_tileImageProperties == null)
                {
                    var checkProtectionCallback = _registry.GetCheckProtectionCallback();
                    _tileImageProperties = new Ownership.OwnerProperties.OwnerProperties(this, _registry, SubscriptionsManager,
                        OwnerPropertiesOptions.Special, checkProtectionCallback);
                }

                _tileImageProperties.Refresh(true);
                return _tileImageProperties;
            }
        }

        /// <summary>
        /// Uses the current group, root catalog and reference from GetSerialNumberIdentifiers. The
        /// meaning of next is decided by the behavior.
        /// </summary>
        public void SetSerialNumbers(SerialNumberFlags flags, bool next = false)
        {
            _serialNumberOwnerBehavior.SetSerialNumbers(GetSerialNumberIdentifiers(), next, flags);
        }
        
        /// <summary>
        /// Does nothing unless the element has a group whose ParentCatalog has a Reference. This
        /// applies even to the Vault case, which does not use them. Only the four single flag
        /// values are accepted, and any other value, including combined flags, throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void SetSerialNumber(SerialNumberFlags flags, int number)
        {
            IGroup group = OwnerGroup;
            ICatalog catalog = group?.ParentCatalog;
            IReference reference = catalog?.Reference;
            if (group == null || catalog == null || reference == null)
                return;

            switch (flags)
            {
                case SerialNumberFlags.Vault:
                    _serialNumberOwnerBehavior.SetSerialNumberInVault(number);
                    break;
                case SerialNumberFlags.Group:
                    _serialNumberOwnerBehavior.SetSerialNumberInGroup(group, number);
                    break;
                case SerialNumberFlags.Catalog:
                    _serialNumberOwnerBehavior.SetSerialNumberInCatalog(catalog, number);
                    break;
                case SerialNumberFlags.Reference:
                    _serialNumberOwnerBehavior.SetSerialNumberInReference(reference, number);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(flags), flags, null);
            }
        }

        /// <summary>
        /// The catalog is the root catalog reached by GetRealCatalog, not the owner group's
        /// ParentCatalog, so nested groups share their top group's catalog. Any of the three parts
        /// may be null when the element has no group.
        /// </summary>
        public SerialNumberContent GetSerialNumberIdentifiers()
        {
            IGroup group = OwnerGroup;
            var catalog = GetRealCatalog(group);
            var reference = catalog?.Reference;
            return new SerialNumberContent(reference, catalog, group);
        }

        /// <summary>
        /// Assigns explicit numbers at every level against the current identifiers instead of
        /// generating them.
        /// </summary>
        public void DirectSetSerialNumbers(int vaultNumber, int referenceNumber, int catalogNumber, int groupNumber)
        {
            _serialNumberOwnerBehavior.DirectSetSerialNumbers(GetSerialNumberIdentifiers(), vaultNumber, referenceNumber, catalogNumber, groupNumber);
        }

        /// <summary>
        /// Only IGroup destinations are allowed, and any other multi-group throws. Moving to the
        /// current group is a no-op. Catalog and reference changes are worked out before OwnerGroup
        /// is replaced, because afterwards the old group is gone.
        /// </summary>
        public override void MoveTo(IMultiGroup value)
        {
            if (!(value is IGroup destinationGroup))
                throw new CannotMoveElementToGroupException(ExceptionMessagesResources.CannotMoveElementToGroup);

            var oldGroup = OwnerGroup;
            if (oldGroup == destinationGroup)
                return;
            
            var catalogChanged = oldGroup?.ParentCatalog != destinationGroup.ParentCatalog;
            var referenceChanged = oldGroup?.ParentCatalog?.Reference != destinationGroup.ParentCatalog?.Reference;

            // The group serial number is reassigned on every real move. Mandatory contracts of the
            // new group are realized before the catalog and reference numbers are set.
            OwnerGroup = destinationGroup;

            SetSerialNumbers(SerialNumberFlags.Group);

            OwnerGroup.RealizeMandatoryContractsFor(this);

            // For example, a move between two groups of the same catalog renumbers only the group
            // level. A move into another catalog under the same reference also renumbers the
            // catalog level.
            if (catalogChanged)
                SetSerialNumbers(SerialNumberFlags.Catalog);

            if (referenceChanged)
                SetSerialNumbers(SerialNumberFlags.Reference);

            // Marks the element and both groups as automatically modified. The old group is
            // skipped when the element had none.
            _registry.RegisterAutoModifiedObject(this);
            if (oldGroup != null)
                _registry.RegisterAutoModifiedObject(oldGroup);
            _registry.RegisterAutoModifiedObject(destinationGroup);
        }

        /// <summary>
        /// False for non-IGroup targets and for the current group; otherwise the destination group
        /// decides.
        /// </summary>
        public override bool CanMoveTo(IMultiGroup value)
        {
            if (!(value is IGroup destinationGroup))
                return false;

            var oldGroup = OwnerGroup;
            if (oldGroup == destinationGroup)
                return false;

            return oldGroup == destinationGroup || destinationGroup.CanMoveElementToThisGroup(this);
        }

        /// <summary>
        /// The concept list is cached behind a weak reference. When the target has been collected
        /// it is fetched again from the registry and stored in the existing reference, or in a new
        /// one on first use.
        /// </summary>
        public IList<IConcept> BuiltInConcepts()
        {
            if (_builtInConcepts != null && _builtInConcepts.TryGetTarget(out var builtInConcepts))
                return builtInConcepts;

            builtInConcepts = _registry.ConceptsPackageRegistry.GetClassificationItemBuiltinConcepts();
            if (_builtInConcepts != null)
                _builtInConcepts.SetTarget(builtInConcepts);
            else
                _builtInConcepts = new WeakReference<IList<IConcept>>(builtInConcepts);
            return builtInConcepts;
        }

        /// <summary>
        /// Adds the document's data directly to the data collection, bypassing the role methods.
        /// Document must be non-null.
        /// </summary>
        public void DocumentAdd(IDocument document)
        {
            ((ICollection<IDocumentData>)((IDocumentOwnerData)Data).Document).Add(document.Data);
        }

        /// <summary>
        /// Adds the viewpoint's data straight to the data-level Viewpoint collection.
        /// </summary>
        public void ViewpointAdd(IViewpoint viewpoint)
        {
            ((ICollection<IViewpointData>)Data.Viewpoint).Add(viewpoint.Data);
        }
        
        /// <summary>
        /// Property rights are decided entirely by the element security object.
        /// </summary>
        public override Right GetRightForPropertyByContractPropertySource(IContractPropertySource contractPropertySource)
        {
            return ElementSecurity.GetRightForPropertyByContractPropertySource(contractPropertySource);
        }

        /// <summary>
        /// Returns an empty array if no security object is available.
        /// </summary>
        public override IReadOnlyCollection<IPublisher> GetRightByContractPropertySourceChangedEventPublishers(IContractPropertySource contractPropertySource)
        {
            return ElementSecurity?.GetRightByContractPropertySourceChangedEventPublishers(contractPropertySource) ?? Array.Empty<IPublisher>();
        }

        /// <summary>
        /// Security is inherited through the owner group. An element has no parent securitable
        /// element and no children.
        /// </summary>
        public IGroupWithSecurity GroupWithSecurity => OwnerGroup;

        public ISecuritableElement ParentSecuritableElement => null;

        public IModelCollection<ISecuritableElement> ChildSecuritableElements => GetEmptyCollection<ISecuritableElement>();
        /// <summary>
        /// Read from the data object as an access-control object, so the cast requires Data to
        /// implement IAccessControlObject.
        /// </summary>
        public Right Right => ((IAccessControlObject) Data).Right;

        /// <summary>
        /// Null or empty values throw ArgumentNullException. The attribute is created under a fixed
        /// attribute name and attached to this element, after which it appears in StringAttributes
        /// and ExtraLocations.
        /// </summary>
        public IStringAttribute AddExtraLocation(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException(nameof(value));
            }

            IStringAttribute attribute = _registry.CommonModelRegistry.CreateStringAttribute("ClassificationItem.ExtraLocation", value);
            AddStringAttribute(attribute);
            return attribute;
        }
        /// <summary>
        /// Built anew on each read and wraps this element.
        /// </summary>
        LocationableObjectInfo ILocateableApiObject.LocationableObjectInfo => new ClassificationItemLocationableObjectInfo(this);

        /// <summary>
        /// Marks the owner group, every parent group and every viewpoint as automatically modified.
        /// Call it before Delete, while those relations can still be read.
        /// </summary>
        public void PrepareDelete()
        {
            if (OwnerGroup != null) _registry.RegisterAutoModifiedObject(OwnerGroup);
            foreach (var group in ParentGroups)
            {
                _registry.RegisterAutoModifiedObject(group);
            }
            foreach (var viewpoint in Viewpoints)
            {
                _registry.RegisterAutoModifiedObject(viewpoint);
            }
        }

        /// <summary>
        /// Deletes at the data level through the core object interface.
        /// </summary>
        public void Delete()
        {
            ((ICoreObject)Data).PrivateDelete();
        }

        /// <summary>
        /// Collects the link definition ends of every link scope among this element's scopes. An
        /// end is kept when it has no scope restriction conditions or when its final scope contains
        /// this element. The opposite end of each kept end is returned. The result is lazy, so the
        /// cache is used while it is enumerated.
        /// </summary>
        public IEnumerable<ILinkDefinitionEnd> CalculateLinkableEnds(ScopeTemporaryCacheInformation scopesCache)
        {
            IEnumerable<ILinkDefinitionEnd> availableOtherEnds =
                Scopes.OfType<ILinkScope>().SelectMany(item => item.LinkDefinitionEnds)
                    .Where(end => end.ComplexConditionForScopesRestriction.Conditions.Count == 0 ||
                                  end.FinalScope.Contains(this, scopesCache))
                    .Select(item => item.OtherEnd);
            return availableOtherEnds;
        }

        IAbleToBeRecentData IAbleToBeRecent.Data => Data;

        /// <summary>
        /// The calculated function and its publisher are the same collection, so any change to the
        /// string attributes recalculates ExtraLocations.
        /// </summary>
        private IEnumerable<IStringAttribute> CalculateExtraLocations()
        {
            return StringAttributes;
        }

        private IPublisher GetExtraLocationsPublishers()
        {
            return StringAttributes;
        }

        /// <summary>
        /// Keeps the order of LinkableEnds and includes an end only when its definition has one or
        /// more comparing condition definitions.
        /// </summary>
        private IEnumerable<ILinkDefinitionEnd> DeriveAvailableLinkDefinitionEndsForCompatibilitySearch()
        {
            List<ILinkDefinitionEnd> names = new List<ILinkDefinitionEnd>();

            foreach (ILinkDefinitionEnd linkableEnd in LinkableEnds)
            {
                if (linkableEnd.Definition.ComparingConditionDefinitions.Count > 0)
                {
                    names.Add(linkableEnd);
                }
            }

            return names;
        }

        /// <summary>
        /// Listens to LinkableEnds itself and to each end's comparing condition definitions
        /// collection, so adding a condition to a definition also updates the result.
        /// </summary>
        private IList<IPublisher> SubscribeAvailableLinkDefinitionEndsForCompatibilitySearch()
        {
            var subscriptions = new List<IPublisher> { LinkableEnds };

            subscriptions.AddRange(
                LinkableEnds.Select(linkableEnd => linkableEnd.Definition)
                    .Select(linkDefinition => linkDefinition.ComparingConditionDefinitions));

            return subscriptions;
        }

        /// <summary>
        /// Null when the special owner properties hold no property.
        /// </summary>
        private IProperty DeriveTileImage()
        {
            return TileImageProperties.Properties.FirstOrDefault();
        }

        private IPublisher SubscribeTileImage()
        {
            return TileImageProperties;
        }

        /// <summary>
        /// Walks up the parent chain and keeps the WhereRootNode of the last group visited, which
        /// is the topmost one. For example, with group C under B under A, the catalog comes from A.
        /// A null group gives null, and the cast throws if the root node is not a catalog.
        /// </summary>
        private static ICatalog GetRealCatalog(IGroup aGroup)
        {
            ICatalog catalog = null;
            while (aGroup != null)
            {
                catalog = (ICatalog) aGroup.WhereRootNode;
                aGroup = aGroup.ParentGroup;
            }

            return catalog;
        }

        /// <summary>
        /// The direct setters write only to the data object and skip the property synchronisation
        /// done by the public setters.
        /// </summary>
        private void SetApplicabilityDirectly(ApplicabilityKind value)
        {
            Data.Applicability = value;
        }

        private void SetUniqueIdDirectly(string value)
        {
            Data.UniqueId = value;
        }

        /// <summary>
        /// Lazily yields this element's visible owned documents first, then the visible owned
        /// documents of each group among AllParentNodes, in that node order.
        /// </summary>
        private IEnumerable<IOwnedDocument> DeriveAllDocuments()
        {
            foreach (IOwnedDocument item in OwnerDocumentsData.Where(t => _registry.MainObjectsFilter.ShouldBeShown(t.Document)))
            {
                yield return item;
            }

            foreach (IOwnedDocument item in AllParentNodes.OfType<IGroup>().SelectMany(item => item.OwnerDocumentsData
                             .Where(t => _registry.MainObjectsFilter.ShouldBeShown(t.Document))))
            {
                yield return item;
            }
        }

        /// <summary>
        /// A new scope cache is created for each recalculation, so cached scope results never carry
        /// over between derivations.
        /// </summary>
        private IEnumerable<ILinkDefinitionEnd> DeriveLinkableEnds()
        {
            ScopeTemporaryCacheInformation scopeCaches = new ScopeTemporaryCacheInformation();
            return CalculateLinkableEnds(scopeCaches);
        }

        private IEnumerable<ILinkScope> DeriveLinkableScopes()
        {
            return LinkableEnds.SelectMany(item => item.Scopes);
        }

        /// <summary>
        /// Union removes duplicates between own links and those stored on multi-cataloged items.
        /// Links with no linked instances are dropped, and the rest are sorted by end name.
        /// </summary>
        private IEnumerable<ILink> DeriveLinks()
        {
            IEnumerable<ILink> linksFromMultiCatalogedItems = MultiCatalogedItems.SelectMany(multiCatalogedItem =>
                ((ILinkable)multiCatalogedItem).LinksStored);

            return LinksStored.Union(linksFromMultiCatalogedItems).Where(t => t.LinkedInstances.Any())
                .OrderBy(item => item.LinkDefinitionEnd.Name);
        }

        /// <summary>
        /// Same union as DeriveLinks, without the emptiness filter or the sorting.
        /// </summary>
        private IEnumerable<ILink> DeriveLinksIncludingEmptyAndUnordered()
        {
            IEnumerable<ILink> linksFromMultiCatalogedItems = MultiCatalogedItems.SelectMany(multiCatalogedItem =>
                ((ILinkable)multiCatalogedItem).LinksStored);

            return LinksStored.Union(linksFromMultiCatalogedItems);
        }

        private IEnumerable<IViewpoint> DeriveViewpoints()
        {
            // Sorting by name is why Viewpoints exists separately from the stored Viewpoint
            // collection.
            return Viewpoint.OrderBy(t => t.Name);
        }

        /// <summary>
        /// Builds the scope list in order. First come parent nodes, multi-catalog nodes and those
        /// nodes' parent multi-groups, joined by Union. Then come the distinct parent catalogs of
        /// the groups found, their distinct references, and finally the realized contracts with all
        /// ancestors for concepts.
        /// </summary>
        protected override IEnumerable<IOwnerScope> DeriveScopes()
        {
            List<IOwnerScope> scopes = new List<IOwnerScope>();
            scopes.AddRange(AllParentNodes.Union(MultiCatalogNode).Union(MultiCatalogNode.SelectMany(t => t.AllParentNodes.OfType<IMultiGroup>())).OfType<IOwnerScope>());
            var catalogs = scopes.OfType<IGroup>().Select(t => t.ParentCatalog).Distinct().ToList();
            scopes.AddRange(catalogs);
            scopes.AddRange(catalogs.Select(t => t.Reference).Distinct());
            scopes.AddRange(PropertyValueOwnerBehavior.GetRealizedContractsAndAllAncestorsForConcepts());
            return scopes;
        }

        /// <summary>
        /// Mirrors DeriveAllDocuments. It listens to the element's and parent groups'
        /// owned-document collections, to each owned document item, and to the filter options.
        /// </summary>
        private IList<IPublisher> SubscribeAllDocuments()
        {
            List<IPublisher> subscriptions = new List<IPublisher> { OwnerDocumentsData, AllParentNodes };

            subscriptions.AddRange(AllParentNodes.OfType<IGroup>().Select(t => t.OwnerDocumentsData));
            subscriptions.AddRange(AllParentNodes.OfType<IGroup>().SelectMany(t => t.OwnerDocumentsData));

            subscriptions.AddRange(_registry.MainObjectsFilter.GetFilterOptionsPublishers());

            // The documents of every owned-document collection gathered so far are passed to the
            // filter, so a change in their visibility also triggers recalculation.
            List<IModelObject> objects = subscriptions.OfType<IModelCollection<IOwnedDocument>>()
                .SelectMany(o => o.Select(t => t.Document)).OfType<IModelObject>().ToList();

            subscriptions.AddRange(_registry.MainObjectsFilter.GetFilteredObjectsPublishers(objects));

            return subscriptions;
        }

        private IList<IPublisher> SubscribeLinkableEnds()
        {
            // Listens to the Scopes collection and to each scope's LinkDefinitionEnds data
            // collection. Only scopes whose data is IScopeData contribute.
            List<IPublisher> subscriptions = new List<IPublisher> { Scopes };

            subscriptions.AddRange(Scopes.Select(t => t.Data)
                .OfType<IScopeData>()
                .Select(item => item.LinkDefinitionEnds));
            return subscriptions;
        }

        private IList<IPublisher> SubscribeLinkableScopes()
        {
            // Listens to LinkableEnds and to each end's Scopes, matching DeriveLinkableScopes.
            List<IPublisher> subscriptions = new List<IPublisher> { LinkableEnds };
            subscriptions.AddRange(LinkableEnds.Select(item => item.Scopes));
            return subscriptions;
        }

        /// <summary>
        /// Adds publishers for every input of DeriveLinks: the stored link collections and the
        /// multi-cataloged items list. It also proxies each end's Name, since ordering depends on
        /// it, and each link's LinkedInstances, since empty links are filtered out.
        /// </summary>
        private IList<IPublisher> SubscribeLinks()
        {
            List<IPublisher> subscriptions = new List<IPublisher> { LinksStored, MultiCatalogedItems };

            List<IModelCollection<ILink>> linkableItems = MultiCatalogedItems
                .Select(multiCatalogedItem => ((ILinkable)multiCatalogedItem).LinksStored).ToList();

            subscriptions.AddRange(linkableItems);

            IEnumerable<ILink> linksFromMultiCatalogedItems =
                linkableItems.SelectMany(links => links);

            var allLinks = LinksStored.Union(linksFromMultiCatalogedItems).ToList();

            subscriptions.AddRange(allLinks.Where(link => link.LinkDefinitionEnd != null)
                .Select(item => new MemberProxy(item.LinkDefinitionEnd, nameof(item.LinkDefinitionEnd.Name))));

            subscriptions.AddRange(allLinks.Select(t => t.LinkedInstances));

            return subscriptions;
        }

        /// <summary>
        /// Only the collections are needed here, because the derived result is neither ordered nor
        /// filtered.
        /// </summary>
        private IList<IPublisher> SubscribeLinksIncludingEmptyAndUnordered()
        {
            var subscriptions = new List<IPublisher> { LinksStored, MultiCatalogedItems };

            List<IModelCollection<ILink>> linkableItems = MultiCatalogedItems
                .Select(multiCatalogedItem => ((ILinkable)multiCatalogedItem).LinksStored).ToList();

            subscriptions.AddRange(linkableItems);

            return subscriptions;
        }

        private IPublisher SubscribeViewpoints()
        {
            return Viewpoint;
        }

        /// <summary>
        /// Includes a proxy for this element's OwnerGroup member, so moving the element
        /// recalculates its scopes along with parent and multi-catalog changes.
        /// </summary>
        protected override IList<IPublisher> SubscribeScopes()
        {
            List<IPublisher> subscriptions = new List<IPublisher> { MultiCatalogNode };
            subscriptions.AddRange(MultiCatalogNode.Select(t => t.AllParentNodes));
            subscriptions.Add(AllParentNodes);
            subscriptions.Add(new MemberProxy(this, nameof(OwnerGroup)));
            subscriptions.Add(RealizedContracts);
            return subscriptions;
        }

        /// <summary>
        /// The three data member names are re-raised as property change notifications after the
        /// base handling. Other names are left to the base.
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            if (memberName == "Applicability")
            {
                OnPropertyChanged("Applicability");
            }
            else if (memberName == "UniqueId")
            {
                OnPropertyChanged("UniqueId");
            }
            else if (memberName == "SerialNumbers")
            {
                OnPropertyChanged("SerialNumbers");
            }
        }

        /// <summary>
        /// Name and description are read through conceptual properties of the element concept,
        /// which default to raising no events.
        /// </summary>
        protected override IConceptualProperty GetNameProperty()
        {
            return CreateClassificationItemConceptualProperty(_registry.PropertyDefinitionsPackageRegistry.NamePropDef);
        }

        protected override IConceptualProperty GetDescriptionProperty()
        {
            return CreateClassificationItemConceptualProperty(_registry.PropertyDefinitionsPackageRegistry
                .DescriptionPropDef);
        }

        /// <summary>
        /// The factory creates a new object on each call, so callers get a fresh property every
        /// time.
        /// </summary>
        private IConceptualProperty CreateClassificationItemConceptualProperty(IPropertyDefinition propertyDefinition)
        {
            return _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateConceptualProperty(
                this, ClassificationItemConcept, propertyDefinition,
                OwnerPropertyOptions.DefaultNoEvents);
        }

        /// <summary>
        /// The base copy runs first. The steps after it each depend on one flag in options and work
        /// on the copy cast to IElement.
        /// </summary>
        protected override void CopyGroupPropertyOwner(IGroupPropertyOwner copyOfGroupPropertyOwner, string nameOfTheCopy, ClassificationItemCopyingOptions options,
            ICheckProtectionCallback checkProtectionCallback, bool checkScopes)
        {
            base.CopyGroupPropertyOwner(copyOfGroupPropertyOwner, nameOfTheCopy, options, checkProtectionCallback, checkScopes);

            var element = (IElement)copyOfGroupPropertyOwner;
            var scopeCaches = new ScopeTemporaryCacheInformation();
            // Links are copied only when the other end allows many links. For each existing
            // instance, a new instance from the same partner to the copy is created, with scopes
            // checked when checkScopes is set, and the instance's property values are copied onto
            // it.
            if (options.HasFlag(ClassificationItemCopyingOptions.Links))
            {
                foreach (ILink link in LinksIncludingEmptyAndUnordered)
                {
                    ILinkDefinitionEnd otherEnd = link.LinkDefinitionEnd.OtherEnd;
                    if (otherEnd.Multiplicity == LinkDefinitionEndMultiplicity.OneOrMany || otherEnd.Multiplicity == LinkDefinitionEndMultiplicity.ZeroOrMany)
                    {
                        foreach (ILinkInstance linkInstance in link.LinkedInstances)
                        {
                            ILink otherLink = linkInstance.GetOtherLink(link);
                            IElement otherSide = otherLink.SourceLinkedItem.LinkedElement;
                            ILinkInstance copyOfLinkInstance = otherLink.LinkDefinitionEnd.CreateLinkInstance(otherSide,
                                element, scopeCaches, checkScopes);
                            linkInstance.CopyPropertyValues(copyOfLinkInstance);
                        }
                    }
                }
                CopyLinkedPropertyValues(element, checkProtectionCallback);
            }

            // Documents are linked to the copy, not duplicated.
            if (options.HasFlag(ClassificationItemCopyingOptions.Documents))
            {
                foreach (var document in Documents)
                {
                    document.LinkDocumentToOwner(element);
                }
            }

            if (options.HasFlag(ClassificationItemCopyingOptions.ElementViewpoints))
            {
                foreach (var viewpoint in Viewpoint)
                {
                    viewpoint.LinkViewpointToClassificationItem(element);
                }
            }
            
            bool uniqueName = options.HasFlag(ClassificationItemCopyingOptions.UniqueName);
            // Each viewpoint is copied into its own group under the copied-entity name template,
            // with realized contracts and property values, and with UniqueName when requested. The
            // copied viewpoint is then linked to the copy.
            if (options.HasFlag(ClassificationItemCopyingOptions.ElementViewpointsAsCopies))
            {
                foreach (var viewpoint in Viewpoint)
                {
                    var viewpointOptions = ClassificationItemCopyingOptions.RealizedContracts | ClassificationItemCopyingOptions.PropertyValues;
                    if (uniqueName)
                    {
                        viewpointOptions |= ClassificationItemCopyingOptions.UniqueName;
                    }
                    var copiedViewpoint = viewpoint.CopyTo(viewpoint.OwnerGroup, string.Format(StringResources.NameOfCopiedEntityTemplate, viewpoint.Name), viewpointOptions, checkProtectionCallback);
                    copiedViewpoint.LinkViewpointToClassificationItem(element);
                }
            }

            // Tries the copy's name, then name(1), name(2) and so on until no other element has
            // it. For example, if name and name(1) are taken, the copy gets name(2). The full-text
            // manager is used only when the first name property source is indexable and the
            // manager is initialized. That branch compares case-insensitively and excludes the
            // copy by identifier; otherwise an exact-equality search query excludes the copy's
            // data.
            if (uniqueName)
            {
                var concept = _registry.ConceptsPackageRegistry.ElementConcept;
                var prop = _registry.PropertyDefinitionsPackageRegistry.NamePropDef;
                var manager = concept.GetConceptPropertySources(prop).First().IsIndexable
                    ? (FullText.FullTextManager)_registry.WrappersData.FullTextManager
                    : null;
                string name = element.Name;
                bool nameIsFree = false;
                int nameCounter = 0;
                string checkingName = name;
                while (!nameIsFree)
                {
                    if (nameCounter != 0)
                    {
                        checkingName = name + $"({nameCounter})";
                    }

                    if (manager != null && manager.Initialized)
                    {
                        var objectsWithTheSameName = manager.Search(checkingName).Select(t => t.Value)
                            .Except(new[] { copyOfGroupPropertyOwner.Identifier }).ToList();

                        if (!_registry.GetObjects(objectsWithTheSameName).OfType<IGroupPropertyOwner>().Any(t =>
                                string.Equals(t.Name, checkingName, StringComparison.CurrentCultureIgnoreCase)))
                        {
                            nameIsFree = true;
                        }
                    }
                    else
                    {
                        var searchQuery = _registry.CreateSearchQuery(ElementData.RunTimeClass());
                        searchQuery.ConditionTree.Add(ElementData.AttributeName, ComparisonMethod.StringUnconditionalEquals, checkingName, LogicalOperator.And);
                        var resultNames = searchQuery.Execute<IElementData>().ToList();
                        resultNames.Remove(element.Data);
                        if (resultNames.Any() is false)
                        {
                            nameIsFree = true;
                        }
                    }

                    nameCounter++;
                }
                element.Name = checkingName;
            }
        }

        public string GetElementFactoryLocation()
        {
            ITablePropertyValue elementFactoryCodeTemplateValue = GetPropertyValue("@ElementFactoryCode") as ITablePropertyValue;
            if (elementFactoryCodeTemplateValue == null)
            {
                return null;
            }
            StringBuilder builderLocation = new StringBuilder();
            foreach (IAbstractValue[] trow in elementFactoryCodeTemplateValue.Value)
            {
                var currentSubstring = (trow[0] as IStringPropertyValue)?.Value;
                if (builderLocation.Length != 0)
                {
                    string[] valueOfLocation = Welletec.Polynom.Common.ComponentConstructor.ComponentConstructorFunctions.GetCodeAndSubstringsInConstructorLocationString(currentSubstring);
                    if (!Welletec.Polynom.Common.ComponentConstructor.ComponentConstructorFunctions.IsLocationParsingResultValid(valueOfLocation))
                    {
                        throw new Exception(ExceptionMessagesResources.ComponentConstructorCodeNotMatchTemplate);
                    }
                    builderLocation.Append(':');
                    builderLocation.Append(valueOfLocation[1]);
                }
                else
                {
                    builderLocation.Append(currentSubstring);
                }
            }
            return builderLocation.ToString();
        }
    }
}

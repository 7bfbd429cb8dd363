/*
 * Client-side proxy for one group object, where nearly every member forwards to ProxyClient
 * together with a Meta descriptor that names the remote member. Scalar properties are read through
 * RequestData and written through SendData, and each is given its backing field by ref so the
 * helper can read or update it. Collection properties go through EnsureManagedCollection with
 * their own field, while operations call the matching ProxyClient.Execute overload with this group
 * and the arguments. The SetValue and GetValue overrides let the base machinery push values into
 * those fields and read them back by member byte index, and they always ask the base class first.
 */
namespace Welletec.Polynom.Api.Objects
{
    using System.Collections.Generic;

    using Welletec.Polynom.Api;
    using Welletec.Polynom.Api.Collections;
    using Welletec.Polynom.Api.Enumerators;
    using Welletec.Polynom.Api.Interfaces;
    using Welletec.Polynom.Api.Metadata.Base;
    using Welletec.Polynom.Api.Metadata.Meta;
    using Welletec.Polynom.Api.Metadata.Metas;

    /// <summary>
    /// Adds the property-owner, document-owner, element and scope members of IGroup on top of
    /// MultiGroup, which supplies ProxyClient, RequestData, SendData and EnsureManagedCollection.
    /// </summary>
    internal class Group : MultiGroup, IGroup
    {
        #region Variables

        private IReadOnlyList<IStatisticItem> _statistic;

        /// <summary>
        /// Backing field for TileImage, filled either by RequestData or by SetValue when the base
        /// machinery pushes an image value in.
        /// </summary>
        private IImagePropertyValue _tileImage;

        /// <summary>
        /// Applicability is read and written, so it is also the one enum field that GetValue
        /// returns, converted to int.
        /// </summary>
        private Applicability _applicability;
        /// <summary>
        /// Each ManagedApiCollection field belongs to exactly one collection property and is handed
        /// by ref to EnsureManagedCollection, so a property's collection lives in its own field.
        /// </summary>
        private ManagedApiCollection _allDocuments;
        private ManagedApiCollection _documents;
        private ManagedApiCollection _realizedContracts;
        private ManagedApiCollection _allContracts;
        private ManagedApiCollection _inheritedConcepts;
        private ManagedApiCollection _autoAppointedConcepts;

        /// <summary>
        /// ParentGroup and ParentCatalog are read-only here, and only RequestData or SetValue write
        /// them.
        /// </summary>
        private IGroup _parentGroup;
        private ICatalog _parentCatalog;
        private ManagedApiCollection _groups;
        private ManagedApiCollection _linkDefinitionEnds;
        private ManagedApiCollection _properties;
        private ManagedApiCollection _scopes;
        private ManagedApiCollection _elements;
        /// <summary>
        /// ElementFactory is read-only, while HasElementFactory next to it can be read and written.
        /// </summary>
        private IElementFactory _elementFactory;
        private bool _hasElementFactory;

        #endregion

        #region Constructors
        /// <summary>
        /// Holds no state of its own; the metadata and the object id are passed to MultiGroup,
        /// which uses them to identify this object when talking to the server.
        /// </summary>
        public Group(ApiObjectMeta apiObjectMeta, int objectId)
            : base (apiObjectMeta, objectId)
        {
        }

        #endregion

        #region IGroup

        #region Properties

        /// <summary>
        /// Unlike the other collections, this asks ProxyClient for a new read-only collection on
        /// every access and never touches a backing field.
        /// </summary>
        public IReadOnlyList<IStatisticItem> Statistic => ProxyClient.GetReadOnlyCollection<IStatisticItem, IGroup>(this, Meta.Group.Statistic);

        /// <summary>
        /// Members declared on an interface use the two-descriptor overload: Meta.Group picks the
        /// concrete type and the interface member picks the slot, the same pair that SetValue
        /// matches against.
        /// </summary>
        public IImagePropertyValue TileImage => RequestData(Meta.Group, Meta.IntfPropertyOwner.TileImage, ref _tileImage);

        public Applicability Applicability
        {
            // Reads through the cached _applicability field, which SetValue can also fill.
            get => RequestData(Meta.Group, Meta.IntfApplicableApiObject.Applicability, ref _applicability);
            // Writes go through SendData with the same descriptor pair and field, so the field and
            // the server see the same value.
            set => SendData(Meta.Group, Meta.IntfApplicableApiObject.Applicability, ref _applicability, value);
        }

        /// <summary>
        /// AllDocuments and Documents use separate descriptors and separate fields, so building one
        /// collection never builds the other.
        /// </summary>
        public IApiReadOnlyCollection<IOwnedDocument> AllDocuments => EnsureManagedCollection<IOwnedDocument>(Meta.IntfDocumentOwner.AllDocuments, ref _allDocuments);

        public IApiReadOnlyCollection<IDocument> Documents => EnsureManagedCollection<IDocument>(Meta.IntfDocumentOwner.Documents, ref _documents);

        public IApiReadOnlyCollection<IContract> RealizedContracts => EnsureManagedCollection<IContract>(Meta.IntfPropertyOwner.RealizedContracts, ref _realizedContracts);

        public IApiReadOnlyCollection<IContract> AllContracts => EnsureManagedCollection<IContract>(Meta.IntfPropertyOwner.AllContracts, ref _allContracts);

        public IApiReadOnlyCollection<IConcept> InheritedConcepts => EnsureManagedCollection<IConcept>(Meta.IntfPropertyOwner.InheritedConcepts, ref _inheritedConcepts);

        public IApiReadOnlyCollection<IConcept> AutoAppointedConcepts => EnsureManagedCollection<IConcept>(Meta.IntfPropertyOwner.AutoAppointedConcepts, ref _autoAppointedConcepts);

        /// <summary>
        /// Members declared on Group itself use the single-descriptor overload.
        /// </summary>
        public IGroup ParentGroup => RequestData(Meta.Group.ParentGroup, ref _parentGroup);

        public ICatalog ParentCatalog => RequestData(Meta.Group.ParentCatalog, ref _parentCatalog);

        public IApiReadOnlyCollection<IGroup> Groups => EnsureManagedCollection<IGroup>(Meta.IntfGroupOwner.Groups, ref _groups);

        public IApiReadOnlyCollection<ILinkDefinitionEnd> LinkDefinitionEnds => EnsureManagedCollection<ILinkDefinitionEnd>(Meta.IntfLinkScope.LinkDefinitionEnds, ref _linkDefinitionEnds);

        public IApiReadOnlyCollection<IProperty> Properties => EnsureManagedCollection<IProperty>(Meta.IntfPropertyOwner.Properties, ref _properties);

        public IApiReadOnlyCollection<IPropertyOwnerScope> Scopes => EnsureManagedCollection<IPropertyOwnerScope>(Meta.IntfPropertyOwner.Scopes, ref _scopes);

        public IApiReadOnlyCollection<IElement> Elements => EnsureManagedCollection<IElement>(Meta.Group.Elements, ref _elements);

        public IElementFactory ElementFactory => RequestData(Meta.Group.ElementFactory, ref _elementFactory);

        public bool HasElementFactory
        {
            get => RequestData(Meta.Group.HasElementFactory, ref _hasElementFactory);
            // The setter sends the new flag through SendData with the same field the getter reads,
            // and GetValue can return it by index.
            set => SendData(Meta.Group.HasElementFactory, ref _hasElementFactory, value);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Except, Intersect and Union all return a DynamicPropertyOwnerScope with this group as
        /// the left operand and the argument as the right, fixing the options to
        /// LinkedWithOptions.Any.
        /// </summary>
        public IPropertyOwnerScope Except(IPropertyOwnerScope scope) => DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.ExceptPropertyOwnerScope, LinkedWithOptions.Any);

        public IPropertyOwnerScope Intersect(IPropertyOwnerScope scope) => DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.IntersectPropertyOwnerScope, LinkedWithOptions.Any);

        public IPropertyOwnerScope Union(IPropertyOwnerScope scope) => DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.UnionPropertyOwnerScope, LinkedWithOptions.Any);

        /// <summary>
        /// LinkedWith is the only scope combinator that passes the caller's options through.
        /// </summary>
        public IPropertyOwnerScope LinkedWith(IPropertyOwnerScope scope, LinkedWithOptions options) => DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.LinkedWithPropertyOwnerScope, options);

        /// <summary>
        /// Returns a lazily evaluated sequence of property owners of type T drawn from this group's
        /// scope.
        /// </summary>
        public IEnumerable<T> GetEnumerable<T>() where T : class, IPropertyOwner
        {
            // The CLR type is turned into the server's object-type code once, when the method is
            // called, and then sent as an int.
            var objectType = (int)ProxyClient.GetApiObjectType(typeof(T));
            // The lambda only runs when DirectEnumerable asks it for an enumerator, so the remote
            // collection call is made at that point and not when GetEnumerable returns.
            return new DirectEnumerable<T>(() => new DirectEnumerator<T>(ProxyClient, 
                                                                         ProxyClient.ExecuteApiDataCollection<T, IGroup>(this, Meta.IntfPropertyOwnerScope.GetEnumerableWithTypesT, objectType)));
        }

        public Protection GetProtection() => ProxyClient.Execute<Protection, IGroup>(this, Meta.IntfPropertyOwner.GetProtection);

        /// <summary>
        /// Does the same type mapping as GetEnumerable but returns the full collection from one
        /// server call.
        /// </summary>
        public IApiReadOnlyCollection<T> ToCollection<T>() where T : class, IPropertyOwner
        {
            var objectType = (int)ProxyClient.GetApiObjectType(typeof(T));
            return ProxyClient.ExecuteCollection<T, IGroup>(this, Meta.IntfPropertyOwnerScope.ToCollectionWithTypesT, objectType);
        }

        public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify = false) where T : class, IPropertyOwner
        {
            // Here the object type is passed on without the int cast used by GetEnumerable and
            // ToCollection.
            var objectType = ProxyClient.GetApiObjectType(typeof(T));
            return new DirectEnumerable<IPropertyOwnerScopeItem>(() => new DirectEnumerator<IPropertyOwnerScopeItem>(ProxyClient, 
                                                                                                                      ProxyClient.CreatePropertyOwnerScopeItemsEnumerator<IPropertyOwnerScopeItem>(this, simplify, objectType)));

        }

        /// <summary>
        /// The options enum is cast to int before it is sent, as happens for every options argument
        /// in this class.
        /// </summary>
        public IApiReadOnlyCollection<IProperty> GetProperties(IBaseGroup contextGroup, PropertyCollectionOptions options = PropertyCollectionOptions.Default)
        {
            return ProxyClient.ExecuteCollection<IProperty, IGroup>(this, Meta.IntfPropertyOwner.GetPropertiesByContextGroupAndOptions, contextGroup, (int)options);
        }

        /// <summary>
        /// Calls a separate remote member from GetProperties, and the context group is passed
        /// unchanged.
        /// </summary>
        public IApiReadOnlyCollection<IProperty> GetPropertiesOnlyFromContextGroup(IBaseGroup contextGroup, PropertyCollectionOptions options = PropertyCollectionOptions.Default)
        {
            return ProxyClient.ExecuteCollection<IProperty, IGroup>(this, Meta.IntfPropertyOwner.GetPropertiesOnlyFromContextGroupByContextGroupAndOptions, contextGroup, (int)options);
        }

        public void CreateOwnProperty(IPropertyDefinition propertyDefinition)
        {
            ProxyClient.Execute<IGroup>(this, Meta.IntfPropertyOwner.CreateOwnPropertyByPropertyDefinition, propertyDefinition);
        }

        /// <summary>
        /// Uses ExecuteWithCollection so the whole sequence of definitions is sent in one remote
        /// call rather than one call per definition.
        /// </summary>
        public void CreateOwnProperties(IEnumerable<IPropertyDefinition> propertyDefinitions)
        {
            ProxyClient.ExecuteWithCollection<IGroup, IPropertyDefinition>(this, Meta.IntfPropertyOwner.CreateOwnPropertiesByPropertyDefinitions, propertyDefinitions);
        }

        /// <summary>
        /// The bool comes from the server; the shown code does not say what false means.
        /// </summary>
        public bool DeleteOwnProperty(IPropertyDefinition propertyDefinition)
        {
            return ProxyClient.Execute<bool, IGroup>(this, Meta.IntfPropertyOwner.DeleteOwnPropertyByPropertyDefinition, propertyDefinition);
        }

        /// <summary>
        /// The only operation that does not call ProxyClient directly: it delegates to the
        /// definition and passes this group as the owner.
        /// </summary>
        public IPropertyValue AssignPropertyValue(IPropertyDefinition definition, IContract contract, IPropertyValueData data) => definition.AssignPropertyValue(this, contract, data);

        public void Evaluate()
        {
            ProxyClient.Execute<IGroup>(this, Meta.IntfPropertyOwner.Evaluate);
        }

        /// <summary>
        /// The value data is serialized with PropertyValue.GetApiPropValueDataSerialize before it
        /// is sent, while definition and contract go as they are.
        /// </summary>
        public bool IsValueValidByUniqueness(IPropertyDefinition definition, IContract contract, IPropertyValueData valueData)
        {
            return ProxyClient.Execute<bool, IGroup>(this, Meta.IntfPropertyOwner.IsValueValidByUniquenessByDefinitionAndContractAndValueData, definition, contract, PropertyValue.GetApiPropValueDataSerialize(valueData));
        }

        /// <summary>
        /// CanAddElement, CanMoveTo and the other Can methods are separate remote queries, and
        /// nothing here calls one before the matching action.
        /// </summary>
        public bool CanAddElement(IElement element)
        {
            return ProxyClient.Execute<bool, IGroup>(this, Meta.Group.CanAddElementByElement, element);
        }

        public bool RemoveElement(IElement element)
        {
            return ProxyClient.Execute<bool, IGroup>(this, Meta.Group.RemoveElementByElement, element);
        }

        public bool CanMoveTo(IGroupOwner groupOwner)
        {
            return ProxyClient.Execute<bool, IGroup>(this, Meta.Group.CanMoveToByGroupOwner, groupOwner);
        }

        public bool MoveTo(IGroupOwner groupOwner)
        {
            return ProxyClient.Execute<bool, IGroup>(this, Meta.Group.MoveToByGroupOwner, groupOwner);
        }

        /// <summary>
        /// The copy options are sent as int, and the returned IGroup is whatever the server call
        /// produces.
        /// </summary>
        public IGroup CopyTo(IGroupOwner groupOwner, string nameOfTheCopy, ClassificationCopyingOptions options = ClassificationCopyingOptions.None)
        {
            return ProxyClient.Execute<IGroup, IGroup>(this, Meta.Group.CopyToByGroupOwnerAndNameOfTheCopyAndOptions, groupOwner, nameOfTheCopy, (int)options);
        }

        /// <summary>
        /// The nullable arguments are sent as they are, so null goes to the server, while the
        /// storage type is narrowed to a byte.
        /// </summary>
        public IGroup CreateGroup(string name, bool? isEntry = null, int? iconCode = null, System.Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent)
        {
            return ProxyClient.Execute<IGroup, IGroup>(this, Meta.Group.CreateGroupByNameAndIsEntryAndIconCodeAndIdAndStorageType, name, isEntry, iconCode, id, (byte)storageType);
        }

        /// <summary>
        /// Both the storage type and the protection enums are sent as bytes.
        /// </summary>
        public IElement CreateElement(string name, System.Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent, Protection protection = Protection.None)
        {
            return ProxyClient.Execute<IElement, IGroup>(this, Meta.Group.CreateElementByNameAndIdAndStorageTypeAndProtection, name, id, (byte)storageType, (byte)protection);
        }

        public void LinkDocument(IDocument document)
        {
            ProxyClient.Execute<IGroup>(this, Meta.IntfDocumentOwner.LinkDocumentByDocument, document);
        }

        public bool UnlinkDocument(IDocument document)
        {
            return ProxyClient.Execute<bool, IGroup>(this, Meta.IntfDocumentOwner.UnlinkDocumentByDocument, document);
        }

        /// <summary>
        /// Adding an element returns the multi-cataloged item that links it to this group instead
        /// of the element itself.
        /// </summary>
        public IMultiCatalogedItem AddElement(IElement element)
        {
            return ProxyClient.Execute<IMultiCatalogedItem, IGroup>(this, Meta.Group.AddElementByElement, element);
        }

        /// <summary>
        /// This overload also sends the id that the new multi-cataloged item should get.
        /// </summary>
        public IMultiCatalogedItem AddElement(IElement element, System.Guid multiCatalogedItemId)
        {
            return ProxyClient.Execute<IMultiCatalogedItem, IGroup>(this, Meta.Group.AddElementByElementAndMultiCatalogedItemId, element, multiCatalogedItemId);
        }

        public IContractRealization RealizeContract(IContract contract)
        {
            return ProxyClient.Execute<IContractRealization, IGroup>(this, Meta.IntfPropertyOwner.RealizeContractByContract, contract);
        }

        public bool DerealizeContract(IContract contract)
        {
            return ProxyClient.Execute<bool, IGroup>(this, Meta.IntfPropertyOwner.DerealizeContractByContract, contract);
        }

        public void AddDynamicProperty(IContractPropertySource contractPropertySource)
        {
            ProxyClient.Execute<IGroup>(this, Meta.IntfPropertyOwner.AddDynamicPropertyByContractPropertySource, contractPropertySource);
        }

        /// <summary>
        /// This overload has no context group and calls GetPropertiesByOptions.
        /// </summary>
        public IApiReadOnlyCollection<IProperty> GetProperties(PropertyCollectionOptions options = PropertyCollectionOptions.Default)
        {
            return ProxyClient.ExecuteCollection<IProperty, IGroup>(this, Meta.IntfPropertyOwner.GetPropertiesByOptions, (int)options);
        }

        public bool Contains(IPropertyOwner propertyOwner)
        {
            return ProxyClient.Execute<bool, IGroup>(this, Meta.IntfPropertyOwnerScope.ContainsByPropertyOwner, propertyOwner);
        }

        public IPropertyValue GetPropertyValue(string propDefCode)
        {
            return ProxyClient.Execute<IPropertyValue, IGroup>(this, Meta.IntfPropertyOwner.GetPropertyValueByPropDefCode, propDefCode);
        }

        /// <summary>
        /// Looks up by definition code; the contract defaults to null and ignoreEvents to false,
        /// and both are sent as they are.
        /// </summary>
        public IProperty GetProperty(string propDefCode, IContract contract = null, bool ignoreEvents = false)
        {
            return ProxyClient.Execute<IProperty, IGroup>(this, Meta.IntfPropertyOwner.GetPropertyByPropDefCodeAndContractAndIgnoreEvents, propDefCode, contract, ignoreEvents);
        }

        /// <summary>
        /// The qualifier overload calls a separate remote member and takes no contract.
        /// </summary>
        public IProperty GetProperty(IPropertyQualifier propertyQualifier, bool ignoreEvents = false)
        {
            return ProxyClient.Execute<IProperty, IGroup>(this, Meta.IntfPropertyOwner.GetPropertyByPropertyQualifierAndIgnoreEvents, propertyQualifier, ignoreEvents);
        }

        public IContractRealization GetContractRealization(IContract contract)
        {
            return ProxyClient.Execute<IContractRealization, IGroup>(this, Meta.IntfPropertyOwner.GetContractRealizationByContract, contract);
        }

        public bool CanRealizeContract(IContract contract)
        {
            return ProxyClient.Execute<bool, IGroup>(this, Meta.IntfPropertyOwner.CanRealizeContractByContract, contract);
        }

        public bool CanDerealizeContract(IContract contract)
        {
            return ProxyClient.Execute<bool, IGroup>(this, Meta.IntfPropertyOwner.CanDerealizeContractByContract, contract);
        }

        public bool Realizes(IContract contract)
        {
            return ProxyClient.Execute<bool, IGroup>(this, Meta.IntfPropertyOwner.RealizesByContract, contract);
        }

        #endregion

        #endregion

        #region Base overrides
        /// <summary>
        /// Returns true once some class in the hierarchy has stored the value for this index, and
        /// false when no member matches.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            // The base class is tried first, so an index MultiGroup handles never reaches the
            // Group fields below.
            if (base.SetValue(index, value))
            {
                return true;
            }

            // Interface-declared members are matched against Meta.Group, the same pair used when
            // those properties are requested.
            if (Meta.IntfPropertyOwner.TileImage.Match(Meta.Group, index))
            {
                // The cast throws if the value for this index has another type, so the sender has
                // to supply the field's exact type.
                _tileImage = (IImagePropertyValue)value;
                return true;
            }

            if (Meta.IntfApplicableApiObject.Applicability.Match(Meta.Group, index))
            {
                _applicability = (Applicability)value;
                return true;
            }

            if (Meta.Group.ParentGroup.Match(index))
            {
                _parentGroup = (IGroup)value;
                return true;
            }

            if (Meta.Group.ParentCatalog.Match(index))
            {
                _parentCatalog = (ICatalog)value;
                return true;
            }

            if (Meta.Group.ElementFactory.Match(index))
            {
                _elementFactory = (IElementFactory)value;
                return true;
            }

            if (Meta.Group.HasElementFactory.Match(index))
            {
                // A boxed value of any type other than bool makes this unboxing throw.
                _hasElementFactory = (bool)value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only Applicability and HasElementFactory are handled here, the two Group properties that
        /// have setters, and any other index falls through to false.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            if (Meta.IntfApplicableApiObject.Applicability.Match(Meta.Group, index))
            {
                // The enum is returned as an int, just as enum arguments are converted to numbers
                // elsewhere in this class.
                value = (int)_applicability;
                return true;
            }

            if (Meta.Group.HasElementFactory.Match(index))
            {
                value = _hasElementFactory;
                return true;
            }

            return false;
        }

        #endregion
    }
}

/*
 * Represents a document as a client-side proxy. Scalar properties are read and written through
 * RequestData and SendData, each paired with a metadata descriptor. Collection properties come
 * from EnsureManagedCollection. Every operation is forwarded as a remote call through ProxyClient
 * with this object as the target. A member's descriptor is either declared on Meta.Document or is
 * an interface member paired with Meta.Document. Backing fields are passed by ref so the shared
 * base logic can read and fill them, and the SetValue and GetValue overrides map a byte index onto
 * those same fields, so a property, its field and its index branch must stay in step.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Implements IDocument on top of ApiObject, which supplies RequestData, SendData,
    /// EnsureManagedCollection, ProxyClient, DeleteThis and the base index handling that the
    /// overrides below call first.
    /// </summary>
    internal class Document : ApiObject, IDocument
    {
        /// <summary>
        /// Scalar backing fields: each is passed by ref to RequestData or SendData and is assigned
        /// by SetValue when an incoming index matches its descriptor.
        /// </summary>
        private DateTime _creationDate;
        private string _uniqueId;
        private string _name;
        /// <summary>
        /// Built once in the constructor and never reassigned, so Description always returns this
        /// same wrapper while its InnerValue holds the raw text.
        /// </summary>
        private RtfString _description;
        private string _designation;
        private IImagePropertyValue _tileImage;
        private IDocumentGroup _ownerGroup;
        private IBaseGroup _ownerBaseGroup;
        private Applicability _applicability;
        /// <summary>
        /// Collection fields start null and are only handed by ref to EnsureManagedCollection, one
        /// field per collection property; SetValue and GetValue never touch them.
        /// </summary>
        private ManagedApiCollection _realizedContracts;
        private ManagedApiCollection _allContracts;
        private ManagedApiCollection _inheritedConcepts;
        private ManagedApiCollection _autoAppointedConcepts;
        private ManagedApiCollection _properties;
        private ManagedApiCollection _scopes;
        private ManagedApiCollection _elements;
        private ManagedApiCollection _documentOwners;
        private ManagedApiCollection _parentGroups;
        private ManagedApiCollection _restrictedListItems;
        private ManagedApiCollection _files;
        private ISerialNumbers _serialNumbers;
        private System.Guid _id;
        private bool _isInFavorites;

        /// <summary>
        /// The description wrapper is created here, bound to this object and the Document
        /// description descriptor, because the Description getter and the description branches of
        /// SetValue and GetValue dereference it and would throw on null.
        /// </summary>
        public Document(Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
            _description = new RtfString(this, Meta.Document, Meta.IntfAbleToHaveDescription.Description);
        }

        public DateTime CreationDate
        {
            // Members declared on Document itself pass a single descriptor, while inherited
            // interface members such as UniqueId pass Meta.Document together with the interface
            // member.
            get => RequestData(Meta.Document.CreationDate, ref this._creationDate);
            set => SendData(Meta.Document.CreationDate, ref this._creationDate, value);
        }

        public string UniqueId
        {
            // The interface descriptor alone does not pin the owning type, so Meta.Document is
            // passed with it; SetValue and GetValue match the same pair.
            get => RequestData(Meta.Document, Meta.IntfAbleToHaveUniqueId.UniqueId, ref this._uniqueId);
            set => SendData(Meta.Document, Meta.IntfAbleToHaveUniqueId.UniqueId, ref this._uniqueId, value);
        }

        public string Name
        {
            get => RequestData(Meta.Document, Meta.IntfAbleToHaveChangeableName.Name, ref this._name);
            set => SendData(Meta.Document, Meta.IntfAbleToHaveChangeableName.Name, ref this._name, value);
        }

        /// <summary>
        /// Requests into the wrapper's InnerValue by ref instead of a plain field, then returns the
        /// wrapper itself, so every caller gets the same instance per document. The property has no
        /// setter.
        /// </summary>
        public IRtfString Description { get { RequestData(Meta.Document, Meta.IntfAbleToHaveDescription.Description, ref this._description.InnerValue); return _description; } }

        /// <summary>
        /// Each collection property hands its own field by ref, so the six property-owner
        /// collections stay separate even though they share the EnsureManagedCollection path.
        /// </summary>
        public IApiReadOnlyCollection<IContract> RealizedContracts => EnsureManagedCollection<IContract>(Meta.IntfPropertyOwner.RealizedContracts, ref this._realizedContracts);
        public IApiReadOnlyCollection<IContract> AllContracts => EnsureManagedCollection<IContract>(Meta.IntfPropertyOwner.AllContracts, ref this._allContracts);
        public IApiReadOnlyCollection<IConcept> InheritedConcepts => EnsureManagedCollection<IConcept>(Meta.IntfPropertyOwner.InheritedConcepts, ref this._inheritedConcepts);
        public IApiReadOnlyCollection<IConcept> AutoAppointedConcepts => EnsureManagedCollection<IConcept>(Meta.IntfPropertyOwner.AutoAppointedConcepts, ref this._autoAppointedConcepts);
        public IApiReadOnlyCollection<IProperty> Properties => EnsureManagedCollection<IProperty>(Meta.IntfPropertyOwner.Properties, ref this._properties);
        public IApiReadOnlyCollection<IPropertyOwnerScope> Scopes => EnsureManagedCollection<IPropertyOwnerScope>(Meta.IntfPropertyOwner.Scopes, ref this._scopes);

        public string Designation
        {
            get => RequestData(Meta.Document.Designation, ref this._designation);
            set => SendData(Meta.Document.Designation, ref this._designation, value);
        }

        /// <summary>
        /// Read-only here, but SetValue still stores an incoming tile image when its index arrives.
        /// </summary>
        public IImagePropertyValue TileImage => RequestData(Meta.Document, Meta.IntfPropertyOwner.TileImage, ref this._tileImage);

        /// <summary>
        /// Uses a descriptor declared on Document, unlike the interface-based collections above.
        /// </summary>
        public IApiReadOnlyCollection<IElement> Elements => EnsureManagedCollection<IElement>(Meta.Document.Elements, ref this._elements);

        public IDocumentGroup OwnerGroup
        {
            get => RequestData(Meta.Document.OwnerGroup, ref this._ownerGroup);
            set => SendData(Meta.Document.OwnerGroup, ref this._ownerGroup, value);
        }

        public IApiReadOnlyCollection<IDocumentOwner> DocumentOwners => EnsureManagedCollection<IDocumentOwner>(Meta.Document.DocumentOwners, ref this._documentOwners);

        public IApiReadOnlyCollection<IBaseGroup> ParentGroups => EnsureManagedCollection<IBaseGroup>(Meta.IntfGroupPropertyOwner.ParentGroups, ref this._parentGroups);
        public IApiReadOnlyCollection<IRestrictedListGroupPropertyOwnerItem> RestrictedListItems => EnsureManagedCollection<IRestrictedListGroupPropertyOwnerItem>(Meta.IntfGroupPropertyOwner.RestrictedListItems, ref this._restrictedListItems);

        public IBaseGroup OwnerBaseGroup
        {
            get => RequestData(Meta.Document, Meta.IntfBaseGroupMember.OwnerBaseGroup, ref this._ownerBaseGroup);
            set => SendData(Meta.Document, Meta.IntfBaseGroupMember.OwnerBaseGroup, ref this._ownerBaseGroup, value);
        }

        public Applicability Applicability
        {
            get => RequestData(Meta.Document, Meta.IntfApplicableApiObject.Applicability, ref this._applicability);
            set => SendData(Meta.Document, Meta.IntfApplicableApiObject.Applicability, ref this._applicability, value);
        }

        public IApiReadOnlyCollection<IFile> Files => EnsureManagedCollection<IFile>(Meta.IntfFilesOwner.Files, ref this._files);

        /// <summary>
        /// Read-only. The field is filled only through the ref in this getter or by SetValue.
        /// </summary>
        public ISerialNumbers SerialNumbers => RequestData(Meta.Document, Meta.IntfSerialNumberOwner.SerialNumbers, ref this._serialNumbers);

        /// <summary>
        /// Read-only Guid; its default until filled is Guid.Empty.
        /// </summary>
        public System.Guid Id => RequestData(Meta.Document, Meta.IntfAbleToHaveId.Id, ref this._id);

        public bool IsInFavorites => RequestData(Meta.Document, Meta.IntfAbleToBeFavorite.IsInFavorites, ref this._isInFavorites);

        public Protection GetProtection()
        {
            // Sends only the method descriptor with no arguments and returns the remote Protection
            // result.
            return ProxyClient.Execute<Protection, IDocument>(this, Meta.IntfPropertyOwner.GetProtection);
        }

        public IApiReadOnlyCollection<IProperty> GetProperties(IBaseGroup contextGroup, PropertyCollectionOptions options = PropertyCollectionOptions.Default)
        {
            // The options enum is sent as int. The context group is sent as given, and the variant
            // below differs only in its remote method descriptor.
            return ProxyClient.ExecuteCollection<IProperty, IDocument>(this, Meta.IntfPropertyOwner.GetPropertiesByContextGroupAndOptions, contextGroup, (int)options);
        }
        public IApiReadOnlyCollection<IProperty> GetPropertiesOnlyFromContextGroup(IBaseGroup contextGroup, PropertyCollectionOptions options = PropertyCollectionOptions.Default)
        {
            return ProxyClient.ExecuteCollection<IProperty, IDocument>(this, Meta.IntfPropertyOwner.GetPropertiesOnlyFromContextGroupByContextGroupAndOptions, contextGroup, (int)options);
        }

        public void CreateOwnProperty(IPropertyDefinition propertyDefinition)
        {
            ProxyClient.Execute<IDocument>(this, Meta.IntfPropertyOwner.CreateOwnPropertyByPropertyDefinition, propertyDefinition);
        }

        public void CreateOwnProperties(IEnumerable<IPropertyDefinition> propertyDefinitions)
        {
            // ExecuteWithCollection sends all definitions in a single remote call rather than one
            // call per definition.
            ProxyClient.ExecuteWithCollection<IDocument, IPropertyDefinition>(this, Meta.IntfPropertyOwner.CreateOwnPropertiesByPropertyDefinitions, propertyDefinitions);
        }

        public bool DeleteOwnProperty(IPropertyDefinition propertyDefinition)
        {
            // Returns the remote result, letting callers tell whether a property was actually
            // removed.
            return ProxyClient.Execute<bool, IDocument>(this, Meta.IntfPropertyOwner.DeleteOwnPropertyByPropertyDefinition, propertyDefinition);
        }

        public IPropertyValue AssignPropertyValue(IPropertyDefinition definition, IContract contract, IPropertyValueData data)
        {
            // Makes no remote call of its own: it delegates to the property definition and passes
            // this document as the owner.
            return definition.AssignPropertyValue(this, contract, data);
        }

        public void Evaluate()
        {
            ProxyClient.Execute<IDocument>(this, Meta.IntfPropertyOwner.Evaluate);
        }

        public bool IsValueValidByUniqueness(IPropertyDefinition definition, IContract contract, IPropertyValueData valueData)
        {
            // Unlike the other arguments, the value data is serialized with
            // PropertyValue.GetApiPropValueDataSerialize before it is sent.
            return ProxyClient.Execute<bool, IDocument>(this, Meta.IntfPropertyOwner.IsValueValidByUniquenessByDefinitionAndContractAndValueData, definition, contract, PropertyValue.GetApiPropValueDataSerialize(valueData));
        }

        public IFile CreateFile(string name, byte[] body, Guid? id = default)
        {
            // When id is omitted, null is sent, and the remote side receives no caller-chosen
            // identifier.
            return ProxyClient.Execute<IFile, IDocument>(this, Meta.IntfFilesOwner.CreateFileByNameAndBodyAndId, name, body, id);
        }

        public IDocument CopyTo(IDocumentGroup destinationGroup, string nameOfTheCopy, ClassificationItemCopyingOptions options = ClassificationItemCopyingOptions.None)
        {
            // Returns the new copy as a separate IDocument, while this instance keeps referring to
            // the source document. The options enum travels as int.
            return ProxyClient.Execute<IDocument, IDocument>(this, Meta.Document.CopyToByDestinationGroupAndNameOfTheCopyAndOptions, destinationGroup, nameOfTheCopy, (int)options);
        }

        public void Delete()
        {
            // Deletion is handled entirely by the base class DeleteThis.
            DeleteThis();
        }

        public IContractRealization RealizeContract(IContract contract)
        {
            // Returns the realization object from the remote call. CanRealizeContract can be
            // queried first to check whether realization is allowed.
            return ProxyClient.Execute<IContractRealization, IDocument>(this, Meta.IntfPropertyOwner.RealizeContractByContract, contract);
        }

        public bool DerealizeContract(IContract contract)
        {
            return ProxyClient.Execute<bool, IDocument>(this, Meta.IntfPropertyOwner.DerealizeContractByContract, contract);
        }

        public void AddDynamicProperty(IContractPropertySource contractPropertySource)
        {
            ProxyClient.Execute<IDocument>(this, Meta.IntfPropertyOwner.AddDynamicPropertyByContractPropertySource, contractPropertySource);
        }

        public void LinkDocumentOwner(IDocumentOwner documentOwner)
        {
            // LinkDocumentOwner returns nothing, while UnlinkDocumentOwner below returns a bool
            // from the remote call.
            ProxyClient.Execute<IDocument>(this, Meta.Document.LinkDocumentOwnerByDocumentOwner, documentOwner);
        }

        public bool UnlinkDocumentOwner(IDocumentOwner documentOwner)
        {
            return ProxyClient.Execute<bool, IDocument>(this, Meta.Document.UnlinkDocumentOwnerByDocumentOwner, documentOwner);
        }
        /// <summary>
        /// An explicit interface implementation, so it is reachable only through an IDocument
        /// reference. The public MoveTo overload further down moves within favorites instead.
        /// </summary>
        void IDocument.MoveTo(IDocumentGroup destinationGroup)
        {
            ProxyClient.Execute<IDocument>(this, Meta.Document.MoveToByDestinationGroup, destinationGroup);
        }

        /// <summary>
        /// Checks a document group destination. The overload taking IFavoritesStructureItem checks
        /// a favorites target through a different descriptor.
        /// </summary>
        public bool CanMoveTo(IDocumentGroup destinationGroup)
        {
            return ProxyClient.Execute<bool, IDocument>(this, Meta.Document.CanMoveToByDestinationGroup, destinationGroup);
        }

        public bool IsInRestrictedList(IRestrictedList restrictedList)
        {
            // Remote membership test against the given restricted list using the
            // group-property-owner descriptor.
            return ProxyClient.Execute<bool, IDocument>(this, Meta.IntfGroupPropertyOwner.IsInRestrictedListByRestrictedList, restrictedList);
        }

        public void DirectSetSerialNumbers(int vaultNumber, int referenceNumber, int catalogNumber, int groupNumber)
        {
            // All four numbers are ints sent positionally as vault, reference, catalog, group, so
            // swapped arguments still compile and reach the remote side in the wrong slots.
            ProxyClient.Execute<IDocument>(this, Meta.IntfSerialNumberOwner.DirectSetSerialNumbersByVaultNumberAndReferenceNumberAndCatalogNumberAndGroupNumber, vaultNumber, referenceNumber, catalogNumber, groupNumber);
        }

        public string GetDefaultLocation()
        {
            // Returns the location string computed remotely.
            return ProxyClient.Execute<string, IDocument>(this, Meta.IntfLocateableApiObject.GetDefaultLocation);
        }

        /// <summary>
        /// GetProperties() with no arguments resolves to this overload, because the other one
        /// requires a context group.
        /// </summary>
        public IApiReadOnlyCollection<IProperty> GetProperties(PropertyCollectionOptions options = PropertyCollectionOptions.Default)
        {
            return ProxyClient.ExecuteCollection<IProperty, IDocument>(this, Meta.IntfPropertyOwner.GetPropertiesByOptions, (int)options);
        }

        public bool CanRealizeContract(IContract contract)
        {
            return ProxyClient.Execute<bool, IDocument>(this, Meta.IntfPropertyOwner.CanRealizeContractByContract, contract);
        }

        public bool CanDerealizeContract(IContract contract)
        {
            return ProxyClient.Execute<bool, IDocument>(this, Meta.IntfPropertyOwner.CanDerealizeContractByContract, contract);
        }

        public bool Realizes(IContract contract)
        {
            // Reports whether the contract is already realized, as opposed to CanRealizeContract,
            // which asks whether realizing it would be allowed.
            return ProxyClient.Execute<bool, IDocument>(this, Meta.IntfPropertyOwner.RealizesByContract, contract);
        }

        public IPropertyValue GetPropertyValue(string propDefCode)
        {
            return ProxyClient.Execute<IPropertyValue, IDocument>(this, Meta.IntfPropertyOwner.GetPropertyValueByPropDefCode, propDefCode);
        }

        public IProperty GetProperty(string propDefCode, IContract contract = null, bool ignoreEvents = false)
        {
            // Defaults are sent explicitly: a null contract and ignoreEvents false travel as
            // arguments rather than being left out.
            return ProxyClient.Execute<IProperty, IDocument>(this, Meta.IntfPropertyOwner.GetPropertyByPropDefCodeAndContractAndIgnoreEvents, propDefCode, contract, ignoreEvents);
        }

        public IProperty GetProperty(IPropertyQualifier propertyQualifier, bool ignoreEvents = false)
        {
            return ProxyClient.Execute<IProperty, IDocument>(this, Meta.IntfPropertyOwner.GetPropertyByPropertyQualifierAndIgnoreEvents, propertyQualifier, ignoreEvents);
        }

        public IContractRealization GetContractRealization(IContract contract)
        {
            return ProxyClient.Execute<IContractRealization, IDocument>(this, Meta.IntfPropertyOwner.GetContractRealizationByContract, contract);
        }

        public void MoveTo(IFavoritesStructureItem targetStructureItem)
        {
            // Moves the document inside the favorites structure through the IntfAbleToBeFavorite
            // descriptor, separate from moving between document groups.
            ProxyClient.Execute<IDocument>(this, Meta.IntfAbleToBeFavorite.MoveToByTargetStructureItem, targetStructureItem);
        }

        public bool CanMoveTo(IFavoritesStructureItem targetStructureItem)
        {
            return ProxyClient.Execute<bool, IDocument>(this, Meta.IntfAbleToBeFavorite.CanMoveToByTargetStructureItem, targetStructureItem);
        }

        private void MoveTo(IDocumentGroup destinationGroup)
        {
            ProxyClient.Execute<IDocument>(this, Meta.Document.MoveToByDestinationGroup, destinationGroup);
        }

        /// <summary>
        /// Applies one incoming value by member index. The base class gets the first chance, and if
        /// it claims the index nothing here runs. The checks then run in order and the first match
        /// wins. Each branch casts the boxed value to the field type, so a value of another type
        /// throws InvalidCastException. Returns false when no branch matches.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value)) { return true; }

            // Document-declared descriptors match on the index alone; interface descriptors below
            // also take Meta.Document.
            if (Meta.Document.CreationDate.Match(index))
            {
                this._creationDate = (System.DateTime)value;
                return true;
            }

            if (Meta.IntfAbleToHaveUniqueId.UniqueId.Match(Meta.Document, index))
            {
                this._uniqueId = (string)value;
                return true;
            }

            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Document, index))
            {
                this._name = (string)value;
                return true;
            }

            // Writes into the existing wrapper instead of replacing it, so a wrapper already
            // returned by Description carries the new text.
            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.Document, index))
            {
                this._description.InnerValue = (string)value;
                return true;
            }

            if (Meta.Document.Designation.Match(index))
            {
                this._designation = (string)value;
                return true;
            }

            if (Meta.IntfPropertyOwner.TileImage.Match(Meta.Document, index))
            {
                this._tileImage = (IImagePropertyValue)value;
                return true;
            }

            if (Meta.Document.OwnerGroup.Match(index))
            {
                this._ownerGroup = (IDocumentGroup)value;
                return true;
            }

            if (Meta.IntfBaseGroupMember.OwnerBaseGroup.Match(Meta.Document, index))
            {
                this._ownerBaseGroup = (IBaseGroup)value;
                return true;
            }

            if (Meta.IntfApplicableApiObject.Applicability.Match(Meta.Document, index))
            {
                // Casts the boxed value straight to the Applicability enum.
                this._applicability = (Applicability)value;
                return true;
            }

            if (Meta.IntfSerialNumberOwner.SerialNumbers.Match(Meta.Document, index))
            {
                this._serialNumbers = (Welletec.Polynom.Api.ISerialNumbers)value;
                return true;
            }

            if (Meta.IntfAbleToHaveId.Id.Match(Meta.Document, index))
            {
                this._id = (System.Guid)value;
                return true;
            }

            if (Meta.IntfAbleToBeFavorite.IsInFavorites.Match(Meta.Document, index))
            {
                this._isInFavorites = (bool)value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Mirror of SetValue for outgoing values. The base class is asked first, and value keeps
        /// whatever the base assigned when neither the base nor a branch here matches. Only the
        /// members listed below are handled, and any other index returns false.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value)) { return true; }

            if (Meta.Document.CreationDate.Match(index))
            {
                value = this._creationDate;
                return true;
            }

            if (Meta.IntfAbleToHaveUniqueId.UniqueId.Match(Meta.Document, index))
            {
                value = this._uniqueId;
                return true;
            }

            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Document, index))
            {
                value = this._name;
                return true;
            }

            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.Document, index))
            {
                // Returns the wrapper's inner text, not the wrapper object.
                value = this._description.InnerValue;
                return true;
            }

            if (Meta.Document.Designation.Match(index))
            {
                value = this._designation;
                return true;
            }

            if (Meta.Document.OwnerGroup.Match(index))
            {
                // Group references go through GetStrongApiEntity instead of returning the raw
                // field.
                value = GetStrongApiEntity(this._ownerGroup);
                return true;
            }

            if (Meta.IntfBaseGroupMember.OwnerBaseGroup.Match(Meta.Document, index))
            {
                value = GetStrongApiEntity(this._ownerBaseGroup);
                return true;
            }

            if (Meta.IntfApplicableApiObject.Applicability.Match(Meta.Document, index))
            {
                // The enum leaves as a boxed int, for example an Applicability whose underlying
                // value is 2 is returned as int 2, not as a boxed Applicability.
                value = (int)this._applicability;
                return true;
            }

            return false;
        }
    }
}

/*
 * Client-side proxy for a link instance. Each property getter passes a metadata descriptor and its
 * backing field by reference to RequestData or EnsureManagedCollection. Each operation forwards
 * this object, a method descriptor and an argument array to ProxyClient. SetValue is the inbound
 * path: the base class gets first chance at an index, then the index is matched against this
 * type's descriptors and the boxed value is cast into the field the getters read. Members shared
 * through property-owner interfaces (tile image, id) are matched with Meta.LinkInstance as
 * context, while link-specific members use LinkInstance descriptors directly. There are no
 * setters, so these fields change only through SetValue or the by-ref helpers.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
    internal class LinkInstance : ApiObject, ILinkInstance
    {
        /// <summary>
        /// The scalar backing fields below are both passed by ref to RequestData and written by
        /// SetValue. The collection fields appear only in EnsureManagedCollection calls.
        /// </summary>
        private IImagePropertyValue? _tileImage;
        private ILinkable _sourceLinkableItem;
        private ILinkable _destinationLinkableItem;
        private ILink _sourceLink;
        private ILink _destinationLink;
        private ManagedApiCollection? _realizedContracts;
        private ManagedApiCollection? _allContracts;
        private ManagedApiCollection? _inheritedConcepts;
        private ManagedApiCollection? _autoAppointedConcepts;
        private ManagedApiCollection? _properties;
        private ManagedApiCollection? _scopes;
        private Guid _id;

        public LinkInstance(Welletec.Polynom.Api.Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        /// <summary>
        /// Tile image is a member of the shared property-owner interface, so its descriptor is
        /// paired with Meta.LinkInstance to pick this type's slot. Id and the matching SetValue
        /// checks use the same pairing.
        /// </summary>
        public IImagePropertyValue? TileImage => RequestData<IImagePropertyValue?>(Meta.LinkInstance, Meta.IntfPropertyOwner.TileImage, ref _tileImage);

        /// <summary>
        /// The source and destination members belong to LinkInstance itself, so their descriptors
        /// are used without a context meta.
        /// </summary>
        public ILinkable SourceLinkableItem => RequestData(Meta.LinkInstance.SourceLinkableItem, ref _sourceLinkableItem);

        public ILinkable DestinationLinkableItem => RequestData(Meta.LinkInstance.DestinationLinkableItem, ref _destinationLinkableItem);

        public ILink SourceLink => RequestData(Meta.LinkInstance.SourceLink, ref _sourceLink);

        public ILink DestinationLink => RequestData(Meta.LinkInstance.DestinationLink, ref _destinationLink);

        /// <summary>
        /// EnsureManagedCollection receives the field by ref, letting it store the collection there
        /// for later reads of the same property.
        /// </summary>
        public IApiReadOnlyCollection<IContract> RealizedContracts => EnsureManagedCollection<IContract>(Meta.IntfPropertyOwner.RealizedContracts, ref _realizedContracts);

        public IApiReadOnlyCollection<IContract> AllContracts => EnsureManagedCollection<IContract>(Meta.IntfPropertyOwner.AllContracts, ref _allContracts);

        public IApiReadOnlyCollection<IConcept> InheritedConcepts => EnsureManagedCollection<IConcept>(Meta.IntfPropertyOwner.InheritedConcepts, ref _inheritedConcepts);

        public IApiReadOnlyCollection<IConcept> AutoAppointedConcepts => EnsureManagedCollection<IConcept>(Meta.IntfPropertyOwner.AutoAppointedConcepts, ref _autoAppointedConcepts);

        public IApiReadOnlyCollection<IProperty> Properties => EnsureManagedCollection<IProperty>(Meta.IntfPropertyOwner.Properties, ref _properties);

        public IApiReadOnlyCollection<IPropertyOwnerScope> Scopes => EnsureManagedCollection<IPropertyOwnerScope>(Meta.IntfPropertyOwner.Scopes, ref _scopes);

        public Guid Id => RequestData(Meta.LinkInstance, Meta.IntfAbleToHaveId.Id, ref _id);

        /// <summary>
        /// Options are cast to int before sending, so the remote side gets the numeric enum value.
        /// The options-only overload and GetPropertiesOnlyFromContextGroup do the same.
        /// </summary>
        public IApiReadOnlyCollection<IProperty> GetProperties(IBaseGroup contextGroup, PropertyCollectionOptions options = PropertyCollectionOptions.Default) =>
            ProxyClient.ExecuteCollection<IProperty, ILinkInstance>(this, Meta.IntfPropertyOwner.GetPropertiesByContextGroupAndOptions, new object[] { contextGroup, (int)options });

        public IApiReadOnlyCollection<IProperty> GetPropertiesOnlyFromContextGroup(IBaseGroup contextGroup, PropertyCollectionOptions options = PropertyCollectionOptions.Default) =>
            ProxyClient.ExecuteCollection<IProperty, ILinkInstance>(this, Meta.IntfPropertyOwner.GetPropertiesOnlyFromContextGroupByContextGroupAndOptions, new object[] { contextGroup, (int)options });

        public Protection GetProtection() =>
            ProxyClient.Execute<Protection, ILinkInstance>(this, Meta.IntfPropertyOwner.GetProtection);

        /// <summary>
        /// Void operations use the Execute overload without a result type argument.
        /// CreateOwnProperties uses ExecuteWithCollection instead because its argument is a
        /// sequence of definitions.
        /// </summary>
        public void CreateOwnProperty(IPropertyDefinition propertyDefinition) =>
            ProxyClient.Execute<ILinkInstance>(this, Meta.IntfPropertyOwner.CreateOwnPropertyByPropertyDefinition, new object[] { propertyDefinition });

        public void CreateOwnProperties(IEnumerable<IPropertyDefinition> propertyDefinitions) =>
            ProxyClient.ExecuteWithCollection<ILinkInstance, IPropertyDefinition>(this, Meta.IntfPropertyOwner.CreateOwnPropertiesByPropertyDefinitions, new object[] { propertyDefinitions });

        public bool DeleteOwnProperty(IPropertyDefinition propertyDefinition) =>
            ProxyClient.Execute<bool, ILinkInstance>(this, Meta.IntfPropertyOwner.DeleteOwnPropertyByPropertyDefinition, new object[] { propertyDefinition });

        /// <summary>
        /// Makes no ProxyClient call here: the definition performs the assignment with this
        /// instance passed as the owner, so behaviour follows the definition's implementation.
        /// </summary>
        public IPropertyValue AssignPropertyValue(IPropertyDefinition definition, IContract? contract, IPropertyValueData data) =>
            definition.AssignPropertyValue(this, contract, data);

        public void Evaluate() =>
            ProxyClient.Execute<ILinkInstance>(this, Meta.IntfPropertyOwner.Evaluate);

        /// <summary>
        /// Only the value data is converted, through PropertyValue.GetApiPropValueDataSerialize,
        /// before sending; definition and contract go as-is. The array is object?[] because
        /// contract may be null.
        /// </summary>
        public bool IsValueValidByUniqueness(IPropertyDefinition definition, IContract? contract, IPropertyValueData valueData) =>
            ProxyClient.Execute<bool, ILinkInstance>(this, Meta.IntfPropertyOwner.IsValueValidByUniquenessByDefinitionAndContractAndValueData, new object?[] { definition, contract, PropertyValue.GetApiPropValueDataSerialize(valueData) });

        public IContractRealization RealizeContract(IContract contract) =>
            ProxyClient.Execute<IContractRealization, ILinkInstance>(this, Meta.IntfPropertyOwner.RealizeContractByContract, new object[] { contract });

        public bool DerealizeContract(IContract contract) =>
            ProxyClient.Execute<bool, ILinkInstance>(this, Meta.IntfPropertyOwner.DerealizeContractByContract, new object[] { contract });

        public void AddDynamicProperty(IContractPropertySource contractPropertySource) =>
            ProxyClient.Execute<ILinkInstance>(this, Meta.IntfPropertyOwner.AddDynamicPropertyByContractPropertySource, new object[] { contractPropertySource });

        /// <summary>
        /// Deletion goes through the base class DeleteThis rather than a ProxyClient call with an
        /// IntfPropertyOwner descriptor.
        /// </summary>
        public void Delete()
        {
            DeleteThis();
        }

        public bool CanRealizeContract(IContract contract) =>
            ProxyClient.Execute<bool, ILinkInstance>(this, Meta.IntfPropertyOwner.CanRealizeContractByContract, new object[] { contract });

        public bool CanDerealizeContract(IContract contract) =>
            ProxyClient.Execute<bool, ILinkInstance>(this, Meta.IntfPropertyOwner.CanDerealizeContractByContract, new object[] { contract });

        public bool Realizes(IContract contract) =>
            ProxyClient.Execute<bool, ILinkInstance>(this, Meta.IntfPropertyOwner.RealizesByContract, new object[] { contract });

        public IApiReadOnlyCollection<IProperty> GetProperties(PropertyCollectionOptions options = PropertyCollectionOptions.Default) =>
            ProxyClient.ExecuteCollection<IProperty, ILinkInstance>(this, Meta.IntfPropertyOwner.GetPropertiesByOptions, new object[] { (int)options });

        public IPropertyValue GetPropertyValue(string propDefCode) =>
            ProxyClient.Execute<IPropertyValue, ILinkInstance>(this, Meta.IntfPropertyOwner.GetPropertyValueByPropDefCode, new object[] { propDefCode });

        /// <summary>
        /// Both GetProperty overloads carry ignoreEvents through to the remote call. Contract
        /// defaults to null, which is why this argument array is nullable.
        /// </summary>
        public IProperty GetProperty(string propDefCode, IContract? contract = null, bool ignoreEvents = false) =>
            ProxyClient.Execute<IProperty, ILinkInstance>(this, Meta.IntfPropertyOwner.GetPropertyByPropDefCodeAndContractAndIgnoreEvents, new object?[] { propDefCode, contract, ignoreEvents });

        public IProperty GetProperty(IPropertyQualifier propertyQualifier, bool ignoreEvents = false) =>
            ProxyClient.Execute<IProperty, ILinkInstance>(this, Meta.IntfPropertyOwner.GetPropertyByPropertyQualifierAndIgnoreEvents, new object?[] { propertyQualifier, ignoreEvents });

        /// <summary>
        /// The result type is declared nullable, so callers must handle a null contract
        /// realization.
        /// </summary>
        public IContractRealization? GetContractRealization(IContract contract) =>
            ProxyClient.Execute<IContractRealization?, ILinkInstance>(this, Meta.IntfPropertyOwner.GetContractRealizationByContract, new object[] { contract });

        /// <summary>
        /// Returns true when the index was handled at either level, and false when neither the base
        /// class nor this type knows it. The casts with ! expect a value for those slots; a null
        /// arriving for Id would throw when unboxed to Guid.
        /// </summary>
        protected override bool SetValue(byte index, object? value)
        {
            if (base.SetValue(index, value)) return true;
            if (Meta.IntfPropertyOwner.TileImage.Match(Meta.LinkInstance, index)) { _tileImage = (IImagePropertyValue?)value; return true; }
            if (Meta.LinkInstance.SourceLinkableItem.Match(index)) { _sourceLinkableItem = (ILinkable)value!; return true; }
            if (Meta.LinkInstance.DestinationLinkableItem.Match(index)) { _destinationLinkableItem = (ILinkable)value!; return true; }
            if (Meta.LinkInstance.SourceLink.Match(index)) { _sourceLink = (ILink)value!; return true; }
            if (Meta.LinkInstance.DestinationLink.Match(index)) { _destinationLink = (ILink)value!; return true; }
            if (Meta.IntfAbleToHaveId.Id.Match(Meta.LinkInstance, index)) { _id = (Guid)value!; return true; }
            return false;
        }
    }
}

/*
 * Client-side view of a viewpoint table definition that delegates almost everything to the
 * attached proxy client. Scalar properties and collections are read through RequestData and
 * EnsureManagedCollection, each given its backing field by ref. Operations are sent through
 * ProxyClient.Execute, with the metadata member naming the remote operation and the arguments
 * passed along. The first generic argument of Execute is the result type, and the second is the
 * interface the call is made through. SetValue accepts values pushed by metadata index into the
 * same scalar fields that the getters use. Every operation needs an attached proxy, because
 * ProxyClient throws otherwise.
 */
using System;
using System.Collections.Generic;

using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    internal class ViewpointTableDefinition : ApiObject, IViewpointTableDefinition
    {
        /// <summary>
        /// This field and _id and _tileImage are the only ones SetValue can fill. The collection
        /// fields are populated only through EnsureManagedCollection.
        /// </summary>
        private IElementFactory _elementFactory;
        private Guid _id;
        private ManagedApiCollection _realizedContracts;
        private ManagedApiCollection _allContracts;
        private ManagedApiCollection _inheritedConcepts;
        private ManagedApiCollection _autoAppointedConcepts;
        private ManagedApiCollection _properties;
        private ManagedApiCollection _scopes;
        private IImagePropertyValue _tileImage;

        public ViewpointTableDefinition(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId) { }

        /// <summary>
        /// ElementFactory is a member of this type's own metadata, so it needs no owner context. Id
        /// and TileImage come from interfaces and are resolved against
        /// Meta.ViewpointTableDefinition.
        /// </summary>
        public IElementFactory ElementFactory => RequestData(Meta.ViewpointTableDefinition.ElementFactory, ref _elementFactory);

        public Guid Id => RequestData(Meta.ViewpointTableDefinition, Meta.IntfAbleToHaveId.Id, ref _id);

        /// <summary>
        /// Each collection property passes its own field by ref, so each collection has separate
        /// storage from the others.
        /// </summary>
        public IApiReadOnlyCollection<IContract> RealizedContracts => EnsureManagedCollection<IContract>(Meta.IntfPropertyOwner.RealizedContracts, ref _realizedContracts);

        public IApiReadOnlyCollection<IContract> AllContracts => EnsureManagedCollection<IContract>(Meta.IntfPropertyOwner.AllContracts, ref _allContracts);

        public IApiReadOnlyCollection<IConcept> InheritedConcepts => EnsureManagedCollection<IConcept>(Meta.IntfPropertyOwner.InheritedConcepts, ref _inheritedConcepts);

        public IApiReadOnlyCollection<IConcept> AutoAppointedConcepts => EnsureManagedCollection<IConcept>(Meta.IntfPropertyOwner.AutoAppointedConcepts, ref _autoAppointedConcepts);

        public IApiReadOnlyCollection<IProperty> Properties => EnsureManagedCollection<IProperty>(Meta.IntfPropertyOwner.Properties, ref _properties);

        public IApiReadOnlyCollection<IPropertyOwnerScope> Scopes => EnsureManagedCollection<IPropertyOwnerScope>(Meta.IntfPropertyOwner.Scopes, ref _scopes);

        public IImagePropertyValue TileImage => RequestData(Meta.ViewpointTableDefinition, Meta.IntfPropertyOwner.TileImage, ref _tileImage);

        public void Delete()
        {
            // Does nothing when no proxy is attached, because DeleteThis checks IsValid first.
            DeleteThis();
        }

        public IContractRealization RealizeContract(IContract contract)
        {
            return ProxyClient.Execute<IContractRealization, IViewpointTableDefinition>(this, Meta.IntfPropertyOwner.RealizeContractByContract, contract);
        }

        public bool DerealizeContract(IContract contract)
        {
            return ProxyClient.Execute<bool, IViewpointTableDefinition>(this, Meta.IntfPropertyOwner.DerealizeContractByContract, contract);
        }

        public bool CanRealizeContract(IContract contract)
        {
            return ProxyClient.Execute<bool, IViewpointTableDefinition>(this, Meta.IntfPropertyOwner.CanRealizeContractByContract, contract);
        }

        public bool CanDerealizeContract(IContract contract)
        {
            return ProxyClient.Execute<bool, IViewpointTableDefinition>(this, Meta.IntfPropertyOwner.CanDerealizeContractByContract, contract);
        }

        public bool Realizes(IContract contract)
        {
            return ProxyClient.Execute<bool, IViewpointTableDefinition>(this, Meta.IntfPropertyOwner.RealizesByContract, contract);
        }

        /// <summary>
        /// The options enum is sent as its integer value.
        /// </summary>
        public IApiReadOnlyCollection<IProperty> GetProperties(PropertyCollectionOptions options = PropertyCollectionOptions.Default)
        {
            return ProxyClient.ExecuteCollection<IProperty, IViewpointTableDefinition>(this, Meta.IntfPropertyOwner.GetPropertiesByOptions, (int)options);
        }

        public IApiReadOnlyCollection<IProperty> GetProperties(IBaseGroup contextGroup, PropertyCollectionOptions options = PropertyCollectionOptions.Default)
        {
            return ProxyClient.ExecuteCollection<IProperty, IViewpointTableDefinition>(this, Meta.IntfPropertyOwner.GetPropertiesByContextGroupAndOptions, contextGroup, (int)options);
        }

        public IApiReadOnlyCollection<IProperty> GetPropertiesOnlyFromContextGroup(IBaseGroup contextGroup, PropertyCollectionOptions options = PropertyCollectionOptions.Default)
        {
            return ProxyClient.ExecuteCollection<IProperty, IViewpointTableDefinition>(this, Meta.IntfPropertyOwner.GetPropertiesOnlyFromContextGroupByContextGroupAndOptions, contextGroup, (int)options);
        }

        public void CreateOwnProperty(IPropertyDefinition propertyDefinition)
        {
            // This overload of Execute has no result type, so the call returns nothing to the
            // caller.
            ProxyClient.Execute<IViewpointTableDefinition>(this, Meta.IntfPropertyOwner.CreateOwnPropertyByPropertyDefinition, propertyDefinition);
        }

        public void CreateOwnProperties(IEnumerable<IPropertyDefinition> propertyDefinitions)
        {
            // ExecuteWithCollection takes the element type as its second generic argument so it
            // can send the whole sequence in one call.
            ProxyClient.ExecuteWithCollection<IViewpointTableDefinition, IPropertyDefinition>(this, Meta.IntfPropertyOwner.CreateOwnPropertiesByPropertyDefinitions, propertyDefinitions);
        }

        public bool DeleteOwnProperty(IPropertyDefinition propertyDefinition)
        {
            return ProxyClient.Execute<bool, IViewpointTableDefinition>(this, Meta.IntfPropertyOwner.DeleteOwnPropertyByPropertyDefinition, propertyDefinition);
        }

        public void AddDynamicProperty(IContractPropertySource contractPropertySource)
        {
            ProxyClient.Execute<IViewpointTableDefinition>(this, Meta.IntfPropertyOwner.AddDynamicPropertyByContractPropertySource, contractPropertySource);
        }

        public IPropertyValue AssignPropertyValue(IPropertyDefinition definition, IContract contract, IPropertyValueData data)
        {
            // The value data is converted with PropertyValue.GetApiPropValueDataSerialize before
            // sending. IsValueValidByUniqueness converts its data the same way.
            return ProxyClient.Execute<IPropertyValue, IViewpointTableDefinition>(this, Meta.IntfPropertyOwner.AssignPropertyValueByDefinitionAndContractAndData, definition, contract, PropertyValue.GetApiPropValueDataSerialize(data));
        }

        public IPropertyValue GetPropertyValue(string propDefCode)
        {
            return ProxyClient.Execute<IPropertyValue, IViewpointTableDefinition>(this, Meta.IntfPropertyOwner.GetPropertyValueByPropDefCode, propDefCode);
        }

        public IProperty GetProperty(string propDefCode, IContract contract = null, bool ignoreEvents = false)
        {
            // The defaults, a null contract and ignoreEvents set to false, are sent unchanged as
            // explicit arguments.
            return ProxyClient.Execute<IProperty, IViewpointTableDefinition>(this, Meta.IntfPropertyOwner.GetPropertyByPropDefCodeAndContractAndIgnoreEvents, propDefCode, contract, ignoreEvents);
        }

        public IProperty GetProperty(IPropertyQualifier propertyQualifier, bool ignoreEvents = false)
        {
            return ProxyClient.Execute<IProperty, IViewpointTableDefinition>(this, Meta.IntfPropertyOwner.GetPropertyByPropertyQualifierAndIgnoreEvents, propertyQualifier, ignoreEvents);
        }

        public IContractRealization GetContractRealization(IContract contract)
        {
            return ProxyClient.Execute<IContractRealization, IViewpointTableDefinition>(this, Meta.IntfPropertyOwner.GetContractRealizationByContract, contract);
        }

        public Protection GetProtection()
        {
            // This call takes no argument other than this object and returns the Protection value
            // produced by the remote call.
            return ProxyClient.Execute<Protection, IViewpointTableDefinition>(this, Meta.IntfPropertyOwner.GetProtection);
        }

        public void Evaluate()
        {
            // Sends only the operation and this object; no result comes back.
            ProxyClient.Execute<IViewpointTableDefinition>(this, Meta.IntfPropertyOwner.Evaluate);
        }

        public bool IsValueValidByUniqueness(IPropertyDefinition definition, IContract contract, IPropertyValueData valueData)
        {
            return ProxyClient.Execute<bool, IViewpointTableDefinition>(this, Meta.IntfPropertyOwner.IsValueValidByUniquenessByDefinitionAndContractAndValueData, definition, contract, PropertyValue.GetApiPropValueDataSerialize(valueData));
        }

        protected override bool SetValue(byte index, object value)
        {
            // The base class runs first, so the identifier index is handled there before any
            // member of this type is checked.
            if (base.SetValue(index, value))
            {
                return true;
            }
            else if (Meta.ViewpointTableDefinition.ElementFactory.Match(index))
            {
                // The casts assume the pushed value matches the member's type. A value of another
                // type throws InvalidCastException, and a null value for the Guid member throws
                // NullReferenceException on unboxing.
                _elementFactory = (IElementFactory)value;
                return true;
            }
            else if (Meta.IntfAbleToHaveId.Id.Match(Meta.ViewpointTableDefinition, index))
            {
                _id = (Guid)value;
                return true;
            }
            else if (Meta.IntfPropertyOwner.TileImage.Match(Meta.ViewpointTableDefinition, index))
            {
                _tileImage = (IImagePropertyValue)value;
                return true;
            }
            else
            {
                // Returning false tells the caller the index belongs to no member handled here.
                return false;
            }
        }
    }
}

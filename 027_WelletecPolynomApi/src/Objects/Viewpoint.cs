/*
 * Implements the operations of a Viewpoint by forwarding each call to ProxyClient, which runs a
 * named metadata method against this object. Each call passes an object array whose order follows
 * the descriptor name, such as ByDefinitionAndContractAndValueData. The ProxyClient overload
 * depends on the shape of the call. Execute<IViewpoint> is used for void calls and
 * Execute<TResult, IViewpoint> for single results. ExecuteWithCollection handles enumerable
 * arguments and ExecuteCollection handles collection results. Enum options are cast to int before
 * they go into the array, and calls without arguments pass the shared Array.Empty instance. A few
 * members bypass the descriptor path: AssignPropertyValue, Delete, and the preview and format path
 * methods.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
    partial class Viewpoint : IViewpoint
    {
        public void LinkElement(IElement element)
        {
            ProxyClient.Execute<IViewpoint>(this, Meta.Viewpoint.LinkElementByElement, new object[] { element });
        }
        
        public void LinkElements(IEnumerable<IElement> elements)
        {
            // The whole enumerable goes in as a single array element; ExecuteWithCollection is the
            // variant that handles a collection argument of IElement.
            ProxyClient.ExecuteWithCollection<IViewpoint, IElement>(this, Meta.Viewpoint.LinkElementsByElements, new object[] { elements });
        }
        
        public Protection GetProtection()
        {
            return ProxyClient.Execute<Protection, IViewpoint>(this, Meta.IntfPropertyOwner.GetProtection, System.Array.Empty<object>());
        }
        
        public void UnlinkElement(IElement element)
        {
            ProxyClient.Execute<IViewpoint>(this, Meta.Viewpoint.UnlinkElementByElement, new object[] { element });
        }
        
        public void UnlinkElements(IEnumerable<IElement> elements)
        {
            ProxyClient.ExecuteWithCollection<IViewpoint, IElement>(this, Meta.Viewpoint.UnlinkElementsByElements, new object[] { elements });
        }
        
        public IViewpoint CopyTo(IViewpointGroup destinationGroup, string nameOfTheCopy, ClassificationItemCopyingOptions options = ClassificationItemCopyingOptions.None)
        {
            // The options enum is sent as its int value, so the array holds destinationGroup,
            // nameOfTheCopy and the flags in descriptor order.
            return ProxyClient.Execute<IViewpoint, IViewpoint>(this, Meta.Viewpoint.CopyToByDestinationGroupAndNameOfTheCopyAndOptions, new object[] { destinationGroup, nameOfTheCopy, (int)options});
        }

        public string GetPreviewPath(IDictionary<IContractPropertySource, IPropertyValueData> customParameterValues = null)
        {
            // Uses a dedicated ProxyClient call instead of a metadata descriptor; a null
            // customParameterValues, the default, is passed through unchanged.
            return ProxyClient.GetPreviewPath(this, customParameterValues);
        }

        public string GetSpecificFormatPath(ViewpointFileFormat fileFormat, IDictionary<IContractPropertySource, IPropertyValueData> customParameterValues = null)
        {
            // Like GetPreviewPath, but also passes the requested fileFormat to the dedicated
            // ProxyClient call.
            return ProxyClient.GetSpecificFormatPath(this, fileFormat, customParameterValues);
        }
        
        public IApiReadOnlyCollection<IProperty> GetProperties(IBaseGroup contextGroup, PropertyCollectionOptions options = PropertyCollectionOptions.Default)
        {
            // Both GetProperties overloads and GetPropertiesOnlyFromContextGroup return a
            // collection through ExecuteCollection, differing only in the descriptor and whether
            // contextGroup leads the argument array.
            return ProxyClient.ExecuteCollection<IProperty, IViewpoint>(this, Meta.IntfPropertyOwner.GetPropertiesByContextGroupAndOptions, new object[] { contextGroup, (int)options});
        }
        
        public IApiReadOnlyCollection<IProperty> GetPropertiesOnlyFromContextGroup(IBaseGroup contextGroup, PropertyCollectionOptions options = PropertyCollectionOptions.Default)
        {
            return ProxyClient.ExecuteCollection<IProperty, IViewpoint>(this, Meta.IntfPropertyOwner.GetPropertiesOnlyFromContextGroupByContextGroupAndOptions, new object[] { contextGroup, (int)options});
        }
        
        public void CreateOwnProperty(IPropertyDefinition propertyDefinition)
        {
            ProxyClient.Execute<IViewpoint>(this, Meta.IntfPropertyOwner.CreateOwnPropertyByPropertyDefinition, new object[] { propertyDefinition });
        }
        
        public void CreateOwnProperties(IEnumerable<IPropertyDefinition> propertyDefinitions)
        {
            ProxyClient.ExecuteWithCollection<IViewpoint, IPropertyDefinition>(this, Meta.IntfPropertyOwner.CreateOwnPropertiesByPropertyDefinitions, new object[] { propertyDefinitions });
        }
        
        public bool DeleteOwnProperty(IPropertyDefinition propertyDefinition)
        {
            return ProxyClient.Execute<bool, IViewpoint>(this, Meta.IntfPropertyOwner.DeleteOwnPropertyByPropertyDefinition, new object[] { propertyDefinition });
        }
        
        /// <summary>
        /// Unlike the other members, this does not call ProxyClient directly; it hands the work to
        /// the definition, passing this Viewpoint as the owner, so a null definition throws
        /// NullReferenceException here.
        /// </summary>
        public IPropertyValue AssignPropertyValue(IPropertyDefinition definition, IContract contract, IPropertyValueData data)
        {
            return definition.AssignPropertyValue(this, contract, data);
        }
        
        public void Evaluate()
        {
            ProxyClient.Execute<IViewpoint>(this, Meta.IntfPropertyOwner.Evaluate, System.Array.Empty<object>());
        }
        
        public bool IsValueValidByUniqueness(IPropertyDefinition definition, IContract contract, IPropertyValueData valueData)
        {
            // valueData is converted by PropertyValue.GetApiPropValueDataSerialize before sending,
            // while definition and contract go into the array as they are.
            return ProxyClient.Execute<bool, IViewpoint>(this, Meta.IntfPropertyOwner.IsValueValidByUniquenessByDefinitionAndContractAndValueData, new object[] { definition, contract, PropertyValue.GetApiPropValueDataSerialize(valueData) });
        }

        public void Delete()
        {
            // Deletion goes through the inherited DeleteThis rather than a Viewpoint-specific
            // descriptor.
            DeleteThis();
        }
        
        public IContractRealization RealizeContract(IContract contract)
        {
            return ProxyClient.Execute<IContractRealization, IViewpoint>(this, Meta.IntfPropertyOwner.RealizeContractByContract, new object[] { contract });
        }
        
        public bool DerealizeContract(IContract contract)
        {
            return ProxyClient.Execute<bool, IViewpoint>(this, Meta.IntfPropertyOwner.DerealizeContractByContract, new object[] { contract });
        }
        
        public void AddDynamicProperty(IContractPropertySource contractPropertySource)
        {
            ProxyClient.Execute<IViewpoint>(this, Meta.IntfPropertyOwner.AddDynamicPropertyByContractPropertySource, new object[] { contractPropertySource });
        }
        
        public void DirectSetSerialNumbers(int vaultNumber, int referenceNumber, int catalogNumber, int groupNumber)
        {
            // The four ints must stay in vault, reference, catalog, group order to match the
            // descriptor; swapping two compiles but sends the values under the wrong names.
            ProxyClient.Execute<IViewpoint>(this, Meta.IntfSerialNumberOwner.DirectSetSerialNumbersByVaultNumberAndReferenceNumberAndCatalogNumberAndGroupNumber, new object[] { vaultNumber, referenceNumber, catalogNumber, groupNumber });
        }
        
        public string GetDefaultLocation()
        {
            return ProxyClient.Execute<string, IViewpoint>(this, Meta.IntfLocateableApiObject.GetDefaultLocation, System.Array.Empty<object>());
        }
        
        public IPropertyValue GetPropertyValue(string propDefCode)
        {
            return ProxyClient.Execute<IPropertyValue, IViewpoint>(this, Meta.IntfPropertyOwner.GetPropertyValueByPropDefCode, new object[] { propDefCode });
        }
        
        public IProperty GetProperty(string propDefCode, IContract contract = null, bool ignoreEvents = false)
        {
            // Sends propDefCode, contract and ignoreEvents in that order; contract defaults to
            // null and is forwarded as a null array element.
            return ProxyClient.Execute<IProperty, IViewpoint>(this, Meta.IntfPropertyOwner.GetPropertyByPropDefCodeAndContractAndIgnoreEvents, new object[] { propDefCode, contract, ignoreEvents});
        }
        
        public IProperty GetProperty(IPropertyQualifier propertyQualifier, bool ignoreEvents = false)
        {
            // Overload keyed by an IPropertyQualifier instead of a code and contract pair, using
            // its own descriptor.
            return ProxyClient.Execute<IProperty, IViewpoint>(this, Meta.IntfPropertyOwner.GetPropertyByPropertyQualifierAndIgnoreEvents, new object[] { propertyQualifier, ignoreEvents});
        }
        
        public IContractRealization GetContractRealization(IContract contract)
        {
            return ProxyClient.Execute<IContractRealization, IViewpoint>(this, Meta.IntfPropertyOwner.GetContractRealizationByContract, new object[] { contract });
        }
        
        public bool CanRealizeContract(IContract contract)
        {
            return ProxyClient.Execute<bool, IViewpoint>(this, Meta.IntfPropertyOwner.CanRealizeContractByContract, new object[] { contract });
        }
        
        public bool CanDerealizeContract(IContract contract)
        {
            return ProxyClient.Execute<bool, IViewpoint>(this, Meta.IntfPropertyOwner.CanDerealizeContractByContract, new object[] { contract });
        }
        
        public bool Realizes(IContract contract)
        {
            return ProxyClient.Execute<bool, IViewpoint>(this, Meta.IntfPropertyOwner.RealizesByContract, new object[] { contract });
        }
        
        public IApiReadOnlyCollection<IProperty> GetProperties(PropertyCollectionOptions options = PropertyCollectionOptions.Default)
        {
            return ProxyClient.ExecuteCollection<IProperty, IViewpoint>(this, Meta.IntfPropertyOwner.GetPropertiesByOptions, new object[] { (int)options});
        }
        
        public void MoveTo(IFavoritesStructureItem targetStructureItem)
        {
            // Favorites operations use the IntfAbleToBeFavorite descriptors, while IsInFavorites
            // is only read as a property.
            ProxyClient.Execute<IViewpoint>(this, Meta.IntfAbleToBeFavorite.MoveToByTargetStructureItem, new object[] { targetStructureItem });
        }
        
        public bool CanMoveTo(IFavoritesStructureItem targetStructureItem)
        {
            return ProxyClient.Execute<bool, IViewpoint>(this, Meta.IntfAbleToBeFavorite.CanMoveToByTargetStructureItem, new object[] { targetStructureItem });
        }

        public string GetElementFactoryLocation()
        {
            return ProxyClient.Execute<string, IViewpoint>(this, Meta.IntfAbleToHaveElementFactoryLocation.GetElementFactoryLocation, System.Array.Empty<object>());
        }
    }
}

/*
 * Exposes one viewpoint object through the API's index-driven object protocol. Each override first
 * lets the base ModelObjectImpl handle the request and only then matches the byte index against
 * Viewpoint and interface metadata, so a base member wins over a same-index entry here. Operation
 * parameters arrive as ApiObjectData, identifiers or primitives. They are resolved to wrapped
 * objects through ObjectManager and passed to the viewpoint, and results are turned back into
 * ApiObjectData with GetApiObjectData. Property-change notifications become queued property
 * events, and the last region serves property collections and name checks from the viewpoint's
 * wrapper object.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using IModelPropertyOwner = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner;
using IModelPropertyValueOwner = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyValueOwner;
using IModelPropertyQualifier = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyQualifier;
using IModelProperty = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.IProperty;
using IModelOwnerProperties = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.IOwnerProperties;
using IModelPropertyDefinition = Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition;
using IModelViewpoint = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints.IViewpoint;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

/// <summary>
/// The viewpoint passed to the constructor is kept in Viewpoint, and every capability view below
/// returns that same instance, so callers asking for different interfaces all reach one object.
/// </summary>
internal class ViewpointImpl : ModelObjectImpl, IViewpointImpl
{
    /// <summary>
    /// Hands the viewpoint to the base together with Meta.Viewpoint as its metadata, so the base
    /// and this class work on the same object.
    /// </summary>
    internal ViewpointImpl(ObjectManager objectManager, IViewpoint fullMdmViewpoint) :
        base(objectManager, Meta.Viewpoint, fullMdmViewpoint, true)
    {
        Viewpoint = fullMdmViewpoint;
    }

    #region IViewpointImpl specific members

    /// <summary>
    /// Get-only and set once in the constructor, so the wrapped viewpoint never changes for the
    /// lifetime of this object.
    /// </summary>
    public IViewpoint Viewpoint { get; }

    #endregion

    /// <summary>
    /// Each capability view only recasts the stored viewpoint to one interface and holds no state
    /// of its own, so the views cannot diverge from each other.
    /// </summary>
    public IPropertyOwner PropertyOwner => Viewpoint;

    public IPropertyValueOwner PropertyValueOwner => Viewpoint;

    public IAbleToBeFavorite AbleToBeFavorite => Viewpoint;

    public IAbleToBeRecent AbleToBeRecent => Viewpoint;

    public IAbleToHaveChangeableName AbleToHaveChangeableName => Viewpoint;

    public IAbleToHaveDescription AbleToHaveDescription => Viewpoint;

    public IAbleToHaveElementFactoryLocation AbleToHaveElementFactoryLocation => Viewpoint;

    public IAbleToHaveId AbleToHaveId => Viewpoint;

    public IAbleToHaveName AbleToHaveName => Viewpoint;

    public IAbleToHaveUniqueId AbleToHaveUniqueId => Viewpoint;

    public IBaseGroupMember BaseGroupMember => Viewpoint;

    public IDeleteableApiObject DeleteableApiObject => Viewpoint;

    public ILocateableApiObject LocateableApiObject => Viewpoint;

    public ISerialNumberOwner SerialNumberOwner => Viewpoint;

    /// <summary>
    /// Dispatches an operation by its byte index. The base is tried first, then each known member
    /// is matched in turn, and false is returned only when nothing matched. Each branch reads its
    /// parameters by position from operationImpl and ends with ReturnVoid or ReturnResult, whose
    /// value becomes this method's return.
    /// </summary>
    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index))
        {
            return true;
        }

        // Members declared on Viewpoint itself match by index alone, while interface members
        // further down match through their interface metadata.
        if (Meta.Viewpoint.LinkElementByElement.Match(index))
        {
            ElementImpl elementImpl = operationImpl.GetParamImpl<ElementImpl>(0);
            elementImpl.EnsureValidOrNull(nameof(elementImpl));
            // A missing element parameter is allowed: the null-conditional gives a null IElement,
            // which is passed to LinkElement as is.
            IElement element = elementImpl?.Element;
            Viewpoint.LinkElement(element);

            return operationImpl.ReturnVoid();
        }

        if (Meta.Viewpoint.LinkElementsByElements.Match(index))
        {
            // Each ApiObjectData is resolved to its element, and an entry with no implementation
            // becomes null. A null collection leaves the list empty, so LinkElements then receives
            // an empty sequence.
            IReadOnlyCollection<ApiObjectData> elements = operationImpl.GetParam<IReadOnlyCollection<ApiObjectData>>(0);
            List<IElement> nullableElements = new List<IElement>();
            if (elements != null)
            {
                foreach (ApiObjectData i in elements)
                {
                    nullableElements.Add(ObjectManager.GetObjectImpl<IElementImpl>(i, true)?.Element);
                }
            }

            // Nulls are dropped lazily, when LinkElements enumerates the sequence. For example,
            // three entries of which one does not resolve give two elements.
            IEnumerable<IElement> notNullableElements = nullableElements.Where(item => item != null);
            Viewpoint.LinkElements(notNullableElements);

            return operationImpl.ReturnVoid();
        }

        if (Meta.IntfPropertyOwner.GetProtection.Match(index))
        {
            // The protection value is cast to byte before it is returned.
            return operationImpl.ReturnResult((byte)Viewpoint.GetProtection());
        }

        if (Meta.Viewpoint.UnlinkElementByElement.Match(index))
        {
            ElementImpl elementImpl = operationImpl.GetParamImpl<ElementImpl>(0);
            elementImpl.EnsureValidOrNull(nameof(elementImpl));
            IElement element = elementImpl?.Element;
            Viewpoint.UnlinkElement(element);

            return operationImpl.ReturnVoid();
        }

        if (Meta.Viewpoint.UnlinkElementsByElements.Match(index))
        {
            // Mirrors the bulk link branch: unresolved entries are filtered out, and a null
            // collection passes an empty sequence to UnlinkElements.
            IReadOnlyCollection<ApiObjectData> elements = operationImpl.GetParam<IReadOnlyCollection<ApiObjectData>>(0);
            List<IElement> nullableElements = new List<IElement>();
            if (elements != null)
            {
                foreach (ApiObjectData i in elements)
                {
                    nullableElements.Add(ObjectManager.GetObjectImpl<IElementImpl>(i, true)?.Element);
                }
            }

            IEnumerable<IElement> notNullableElements = nullableElements.Where(item => item != null);
            Viewpoint.UnlinkElements(notNullableElements);
            
            return operationImpl.ReturnVoid();
        }

        if (Meta.Viewpoint.CopyToByDestinationGroupAndNameOfTheCopyAndOptions.Match(index))
        {
            ViewpointGroupImpl destinationGroupImpl = operationImpl.GetParamImpl<ViewpointGroupImpl>(0);
            destinationGroupImpl.EnsureValidOrNull(nameof(destinationGroupImpl));
            IViewpointGroup destinationGroup = destinationGroupImpl?.ViewpointGroup;
            // Parameters 1 and 2 are the name of the copy and a raw integer. The integer is cast
            // straight to ClassificationItemCopyingOptions, so its value is read as that enum.
            string nameOfTheCopy = operationImpl.GetParam<string>(1);
            int options = operationImpl.GetParam<int>(2);
            var obj = Viewpoint.CopyTo(destinationGroup, nameOfTheCopy, (Welletec.Polynom.Api.ClassificationItemCopyingOptions)options);
            // The new copy goes back as ApiObjectData, not as the viewpoint object itself.
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(obj));
        }

        if (Meta.IntfPropertyOwner.GetPropertiesByContextGroupAndOptions.Match(index))
        {
            // The context group is optional; when it is missing, BaseGroup resolves to null and
            // the helper receives null.
            IBaseGroupImpl contextGroupImpl = operationImpl.GetParamImpl<IBaseGroupImpl>(0);
            contextGroupImpl?.EnsureValidOrNull("contextGroup");

            int options = operationImpl.GetParam<int>(1);
            // Parameter 2 names the collection that the helper fills, and the identifier the
            // helper returns is passed back as the result.
            ApiObjectIdentifier collectionId = operationImpl.GetParam<ApiObjectIdentifier>(2);
            ApiObjectIdentifier output = PropertyCollectionHelper.GetProperties(this, Viewpoint, ObjectManager, collectionId, contextGroupImpl?.BaseGroup, (Welletec.Polynom.Api.PropertyCollectionOptions)options);
            return operationImpl.ReturnResult(output);
        }

        // Same parameter layout as the GetPropertiesByContextGroupAndOptions branch above; only
        // the helper method differs.
        if (Meta.IntfPropertyOwner.GetPropertiesOnlyFromContextGroupByContextGroupAndOptions.Match(index))
        {
            IBaseGroupImpl contextGroupImpl = operationImpl.GetParamImpl<IBaseGroupImpl>(0);
            contextGroupImpl?.EnsureValidOrNull("contextGroup");
            
            int options = operationImpl.GetParam<int>(1);
            ApiObjectIdentifier collectionId = operationImpl.GetParam<ApiObjectIdentifier>(2);
            ApiObjectIdentifier output = PropertyCollectionHelper.GetPropertiesOnlyFromContextGroup(this, Viewpoint, ObjectManager, collectionId, contextGroupImpl?.BaseGroup, (Welletec.Polynom.Api.PropertyCollectionOptions)options);
            return operationImpl.ReturnResult(output);
        }

        if (Meta.IntfPropertyOwner.CreateOwnPropertyByPropertyDefinition.Match(index))
        {
            // A missing definition reaches CreateOwnProperty as null; validation runs only when an
            // implementation was found.
            IPropertyDefinitionImpl propertyDefinitionImpl = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
            propertyDefinitionImpl?.EnsureValidOrNull("propertyDefinition");
            Viewpoint.CreateOwnProperty(propertyDefinitionImpl?.PropertyDefinition);
                
            return operationImpl.ReturnVoid();
        }

        if (Meta.IntfPropertyOwner.CreateOwnPropertiesByPropertyDefinitions.Match(index))
        {
            // Built like the element lists above: unresolved definitions are dropped before
            // CreateOwnProperties enumerates the sequence.
            IReadOnlyCollection<ApiObjectData> propertyDefinitions = operationImpl.GetParam<IReadOnlyCollection<ApiObjectData>>(0);
            List<IPropertyDefinition> nullablePropertyDefinitions = new List<IPropertyDefinition>();
            if (propertyDefinitions != null)
            {
                foreach (ApiObjectData i in propertyDefinitions)
                {
                    nullablePropertyDefinitions.Add(ObjectManager.GetObjectImpl<IPropertyDefinitionImpl>(i, true)?.PropertyDefinition);
                }
            }

            IEnumerable<IPropertyDefinition> notNullablePropertyDefinitions = nullablePropertyDefinitions.Where(item => item != null);
            Viewpoint.CreateOwnProperties(notNullablePropertyDefinitions);

            return operationImpl.ReturnVoid();
        }

        if (Meta.IntfPropertyOwner.DeleteOwnPropertyByPropertyDefinition.Match(index))
        {
            IPropertyDefinitionImpl propertyDefinitionImpl = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
            propertyDefinitionImpl?.EnsureValidOrNull("propertyDefinition");

            // The deletion result is returned directly, with no conversion.
            return operationImpl.ReturnResult(Viewpoint.DeleteOwnProperty(propertyDefinitionImpl?.PropertyDefinition));
        }
        
        if (Meta.IntfPropertyOwner.AssignPropertyValueByDefinitionAndContractAndData.Match(index))
        {
            // Parameter 0 is read twice: here as IPropertyDefinitionImpl for the definition, and
            // again by GetWrapperPropertyDefinition as PropertyDefinitionImpl to build the value
            // proxy.
            IPropertyDefinitionImpl definitionImpl = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
            definitionImpl?.EnsureValidOrNull("definition");

            IContractImpl contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
            contractImpl?.EnsureValidOrNull("contract");

            // Stays null when no value payload is sent, and AssignPropertyValue then receives null
            // data.
            IPropertyValueData data = null;
            ApiPropValueData param2 = operationImpl.GetParam<ApiPropValueData>(2);
            if (param2 != null)
            {
                var propertyValueProxy = PropertyValueImpl.CreatePropertyValueProxy(ObjectManager, GetWrapperPropertyDefinition(operationImpl), param2);
                // The flag passed with the proxy is true only when ValueData is present; hash and
                // signature both come from param2.Hash.
                data = ObjectManager.FullMdmFactory.CreatePropertyValueData(propertyValueProxy, param2.ValueData != null, param2.Hash.Hash, param2.Hash.Signature);
            }

            var resultData = Viewpoint.AssignPropertyValue(definitionImpl?.PropertyDefinition, contractImpl?.Contract, data);
            // The value produced by the assignment comes back as ApiObjectData.
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(resultData));
        }

        if (Meta.IntfPropertyOwner.Evaluate.Match(index))
        {
            Viewpoint.Evaluate();
            
            return operationImpl.ReturnVoid();
        }

        if (Meta.IntfPropertyOwner.IsValueValidByUniquenessByDefinitionAndContractAndValueData.Match(index))
        {
            // Builds the value data exactly as the assignment branch does, but returns the
            // uniqueness check's result instead of assigning.
            IPropertyDefinitionImpl definitionImpl = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
            definitionImpl?.EnsureValidOrNull("definition");

            IContractImpl contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
            contractImpl?.EnsureValidOrNull("contract");

            IPropertyValueData data = null;
            ApiPropValueData param2 = operationImpl.GetParam<ApiPropValueData>(2);
            if (param2 != null)
            {
                var propertyValueProxy = PropertyValueImpl.CreatePropertyValueProxy(ObjectManager, GetWrapperPropertyDefinition(operationImpl), param2);
                data = ObjectManager.FullMdmFactory.CreatePropertyValueData(propertyValueProxy, param2.ValueData != null, param2.Hash.Hash, param2.Hash.Signature);
            }

            return operationImpl.ReturnResult(Viewpoint.IsValueValidByUniqueness(definitionImpl?.PropertyDefinition, contractImpl?.Contract, data));
        }

        if (Meta.IntfDeleteableApiObject.Delete.Match(index))
        {
            Viewpoint.Delete();

            return operationImpl.ReturnVoid();
        }

        if (Meta.IntfPropertyOwner.RealizeContractByContract.Match(index))
        {
            IContractImpl contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
            contractImpl?.EnsureValidOrNull("contract");

            // The realization returned for the contract is converted to ApiObjectData, while the
            // DerealizeContract result below is returned unconverted.
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData
            (
                Viewpoint.RealizeContract(contractImpl?.Contract)
            ));
        }

        if (Meta.IntfPropertyOwner.DerealizeContractByContract.Match(index))
        {
            IContractImpl contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);

            contractImpl?.EnsureValidOrNull("contract");

            return operationImpl.ReturnResult
            (
                Viewpoint.DerealizeContract(contractImpl?.Contract)
            );
        }

        if (Meta.IntfPropertyOwner.AddDynamicPropertyByContractPropertySource.Match(index))
        {
            IContractPropertySourceImpl contractPropertySourceImpl = operationImpl.GetParamImpl<IContractPropertySourceImpl>(0);
            contractPropertySourceImpl?.EnsureValidOrNull("contractPropertySource");

            Viewpoint.AddDynamicProperty(contractPropertySourceImpl?.ContractPropertySource);

            return operationImpl.ReturnVoid();
        }

        if (Meta.IntfSerialNumberOwner.DirectSetSerialNumbersByVaultNumberAndReferenceNumberAndCatalogNumberAndGroupNumber.Match(index))
        {
            // The four numbers are read from parameters 0 to 3 in the order vault, reference,
            // catalog and group, and passed on in that same order.
            int vaultNumber = operationImpl.GetParam<int>(0);
            int referenceNumber = operationImpl.GetParam<int>(1);
            int catalogNumber = operationImpl.GetParam<int>(2);
            int groupNumber = operationImpl.GetParam<int>(3);

            Viewpoint.DirectSetSerialNumbers(vaultNumber, referenceNumber, catalogNumber, groupNumber);
            return operationImpl.ReturnVoid();
        }

        if (Meta.IntfLocateableApiObject.GetDefaultLocation.Match(index))
        {
            // The default location is returned as is, without conversion to ApiObjectData.
            return operationImpl.ReturnResult(Viewpoint.GetDefaultLocation());
        }

        if (Meta.IntfPropertyOwner.GetPropertyValueByPropDefCode.Match(index))
        {
            // The value is looked up by the definition code string alone, with no contract
            // parameter.
            string propDefCode = operationImpl.GetParam<string>(0);
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Viewpoint.GetPropertyValue(propDefCode)));
        }

        if (Meta.IntfPropertyOwner.GetPropertyByPropDefCodeAndContractAndIgnoreEvents.Match(index))
        {
            string propDefCode = operationImpl.GetParam<string>(0);
            IContractImpl contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
            contractImpl?.EnsureValidOrNull("contract");
            // ignoreEvents is forwarded unchanged to the viewpoint.
            bool ignoreEvents = operationImpl.GetParam<bool>(2);

            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Viewpoint.GetProperty(propDefCode, contractImpl?.Contract, ignoreEvents)));
        }

        if (Meta.IntfPropertyOwner.GetPropertyByPropertyQualifierAndIgnoreEvents.Match(index))
        {
            // Only the qualifier and ignoreEvents are forwarded; this branch reads no contract.
            IPropertyQualifierImpl propertyQualifierImpl = operationImpl.GetParamImpl<IPropertyQualifierImpl>(0);
            propertyQualifierImpl?.EnsureValidOrNull("propertyQualifier");
            bool ignoreEvents = operationImpl.GetParam<bool>(1);

            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Viewpoint.GetProperty(propertyQualifierImpl?.PropertyQualifier, ignoreEvents)));
        }

        if (Meta.IntfPropertyOwner.GetContractRealizationByContract.Match(index))
        {
            IContractImpl contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
            contractImpl?.EnsureValidOrNull("contract");

            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Viewpoint.GetContractRealization(contractImpl?.Contract)));
        }

        if (Meta.IntfPropertyOwner.CanRealizeContractByContract.Match(index))
        {
            IContractImpl contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
            contractImpl?.EnsureValidOrNull("contract");

            return operationImpl.ReturnResult(Viewpoint.CanRealizeContract(contractImpl?.Contract));
        }

        if (Meta.IntfPropertyOwner.CanDerealizeContractByContract.Match(index))
        {
            IContractImpl contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
            contractImpl?.EnsureValidOrNull("contract");

            return operationImpl.ReturnResult(Viewpoint.CanDerealizeContract(contractImpl?.Contract));
        }

        if (Meta.IntfPropertyOwner.RealizesByContract.Match(index))
        {
            IContractImpl contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
            contractImpl?.EnsureValidOrNull("contract");

            return operationImpl.ReturnResult(Viewpoint.Realizes(contractImpl?.Contract));
        }

        if (Meta.IntfPropertyOwner.GetPropertiesByOptions.Match(index))
        {
            // Unlike the context-group variant, this overload reads options from parameter 0 and
            // the collection identifier from parameter 1.
            int options = operationImpl.GetParam<int>(0);
            ApiObjectIdentifier collectionId = operationImpl.GetParam<ApiObjectIdentifier>(1);
            ApiObjectIdentifier output = PropertyCollectionHelper.GetProperties(this, Viewpoint, ObjectManager, collectionId, (Welletec.Polynom.Api.PropertyCollectionOptions)options);
            return operationImpl.ReturnResult(output);
        }

        if (Meta.IntfAbleToBeFavorite.MoveToByTargetStructureItem.Match(index))
        {
            IFavoritesStructureItemImpl targetStructureItemImpl = operationImpl.GetParamImpl<IFavoritesStructureItemImpl>(0);
            targetStructureItemImpl?.EnsureValidOrNull("targetStructureItem");

            Viewpoint.MoveTo(targetStructureItemImpl?.FavoritesStructureItem);

            return operationImpl.ReturnVoid();
        }

        if (Meta.IntfAbleToBeFavorite.CanMoveToByTargetStructureItem.Match(index))
        {
            IFavoritesStructureItemImpl targetStructureItemImpl = operationImpl.GetParamImpl<IFavoritesStructureItemImpl>(0);
            targetStructureItemImpl?.EnsureValidOrNull("targetStructureItem");

            return operationImpl.ReturnResult(Viewpoint.CanMoveTo(targetStructureItemImpl?.FavoritesStructureItem));
        }

        if (Meta.IntfAbleToHaveElementFactoryLocation.GetElementFactoryLocation.Match(index))
        {
            // The element factory location is returned as is, like the default location above.
            return operationImpl.ReturnResult(Viewpoint.GetElementFactoryLocation());
        }

        // No index matched here or in the base, so the operation is reported as not handled.
        return false;
    }

    /// <summary>
    /// Builds the requested member collection under collectionId and returns whether it IsAlive,
    /// after giving the base the first chance. Each collection gets this object as its owner and
    /// ObjectManager.PropertiesModelRegistry as its registry. Properties are the exception and are
    /// built through PropertyCollectionHelper.
    /// </summary>
    public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
    {
        if (base.GetMemberCollection(operationImpl, index, collectionId))
        {
            return true;
        }

        if (Meta.Viewpoint.Elements.Match(index))
        {
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Viewpoint.Elements, collectionId).IsAlive();
        }

        if (Meta.IntfPropertyOwner.RealizedContracts.Match(index))
        {
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Viewpoint.RealizedContracts, collectionId).IsAlive();
        }

        if (Meta.IntfPropertyOwner.AllContracts.Match(index))
        {
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Viewpoint.AllContracts, collectionId).IsAlive();
        }

        if (Meta.IntfPropertyOwner.InheritedConcepts.Match(index))
        {
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Viewpoint.InheritedConcepts, collectionId).IsAlive();
        }

        if (Meta.IntfPropertyOwner.AutoAppointedConcepts.Match(index))
        {
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Viewpoint.AutoAppointedConcepts, collectionId).IsAlive();
        }

        if (Meta.IntfPropertyOwner.Properties.Match(index))
        {
            return PropertyCollectionHelper.GetPropertyCollectionImpl(ObjectManager, this, Viewpoint, collectionId).IsAlive();
        }

        if (Meta.IntfPropertyOwner.Scopes.Match(index))
        {
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Viewpoint.Scopes, collectionId).IsAlive();
        }

        return false;
    }

    /// <summary>
    /// Reads a member value by index after the base declines. Interface members are matched with
    /// Meta.Viewpoint as context, while OwnerGroup, declared on Viewpoint, is matched directly.
    /// Object references are converted to ApiObjectData, and strings, flags and ids are returned as
    /// they are.
    /// </summary>
    protected override bool GetValue(byte index, out object value)
    {
        if (base.GetValue(index, out value))
        {
            return true;
        }

        if (Meta.IntfAbleToHaveUniqueId.UniqueId.Match(Meta.Viewpoint, index))
        {
            value = Viewpoint.UniqueId;
            return true;
        }
        if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Viewpoint, index))
        {
            value = Viewpoint.Name;
            return true;
        }
        if (Meta.Viewpoint.OwnerGroup.Match(index))
        {
            value = ObjectManager.GetApiObjectData(Viewpoint.OwnerGroup);
            return true;
        }
        if (Meta.IntfBaseGroupMember.OwnerBaseGroup.Match(Meta.Viewpoint, index))
        {
            value = ObjectManager.GetApiObjectData(Viewpoint.OwnerBaseGroup);
            return true;
        }
        if (Meta.IntfPropertyOwner.TileImage.Match(Meta.Viewpoint, index))
        {
            // The tile image is an object reference, so it is sent as ApiObjectData like the group
            // references above.
            value = ObjectManager.GetApiObjectData(Viewpoint.TileImage);
            return true;
        }
        if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.Viewpoint, index))
        {
            value = Viewpoint.Description;
            return true;
        }
        if (Meta.IntfSerialNumberOwner.SerialNumbers.Match(Meta.Viewpoint, index))
        {
            // SerialNumbers is also sent as ApiObjectData, not as the raw object.
            value = ObjectManager.GetApiObjectData(Viewpoint.SerialNumbers);
            return true;
        }
        if (Meta.IntfAbleToBeFavorite.IsInFavorites.Match(Meta.Viewpoint, index))
        {
            value = Viewpoint.IsInFavorites;
            return true;
        }
        if (Meta.IntfAbleToHaveId.Id.Match(Meta.Viewpoint, index))
        {
            value = Viewpoint.Id;
            return true;
        }

        // For an unmatched index, value keeps whatever the base call assigned through its out
        // parameter.
        return false;
    }

    /// <summary>
    /// Writes a member by index after the base declines. Each setter runs only when the value
    /// differs, so an unchanged value never reaches the viewpoint. Only UniqueId, Name, OwnerGroup,
    /// OwnerBaseGroup and Description are written here. TileImage, SerialNumbers, IsInFavorites and
    /// Id, which GetValue reads, fall through to false.
    /// </summary>
    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
        {
            return true;
        }

        if (Meta.IntfAbleToHaveUniqueId.UniqueId.Match(Meta.Viewpoint, index))
        {
            // A direct cast: null passes through, and a value that is not a string throws
            // InvalidCastException.
            string newValue = (string)value;
            // String inequality is ordinal, so null and an empty string differ, and replacing one
            // with the other does call the setter.
            if (Viewpoint.UniqueId != newValue) Viewpoint.UniqueId = newValue;
            return true;
        }
        if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Viewpoint, index))
        {
            string newValue = (string)value;
            if (Viewpoint.Name != newValue) Viewpoint.Name = newValue;
            return true;
        }
        if (Meta.Viewpoint.OwnerGroup.Match(index))
        {
            ApiObjectData data = (ApiObjectData)value;
            IViewpointGroup oldValue = Viewpoint.OwnerGroup;
            // The group is resolved from ApiObjectData; an unresolved one becomes null, which is
            // assigned whenever the current group is not null.
            IViewpointGroup newValue = ObjectManager.GetObjectImpl<IViewpointGroupImpl>(data, true)?.ViewpointGroup;
            // Groups are compared by reference, so only a different instance triggers the
            // assignment.
            if (!ReferenceEquals(oldValue, newValue)) Viewpoint.OwnerGroup = newValue;
            return true;
        }
        if (Meta.IntfBaseGroupMember.OwnerBaseGroup.Match(Meta.Viewpoint, index))
        {
            ApiObjectData data = (ApiObjectData)value;
            IBaseGroup oldValue = Viewpoint.OwnerBaseGroup;
            // Same pattern as OwnerGroup, but resolved through IBaseGroupImpl to the more general
            // base group.
            IBaseGroup newValue = ObjectManager.GetObjectImpl<IBaseGroupImpl>(data, true)?.BaseGroup;
            if (!ReferenceEquals(oldValue, newValue)) Viewpoint.OwnerBaseGroup = newValue;
            return true;
        }
        if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.Viewpoint, index))
        {
            string newValue = (string)value;
            if (Viewpoint.Description != newValue) Viewpoint.Description = newValue;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Runs the base handling first, then maps the viewpoint's property name to its API member and
    /// queues a property event for it. Names not listed produce no event here. Only OwnerGroup uses
    /// the one-argument form because it is a Viewpoint member; the other cases pair an interface
    /// member with Meta.Viewpoint.
    /// </summary>
    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);
            
        // The switch on string is case-sensitive and exact, so the cases must equal the property
        // names the publisher reports.
        switch (propertyName)
        {
            case "UniqueId":
            {
                EnqueuePropertyEvent(Meta.Viewpoint, Meta.IntfAbleToHaveUniqueId.UniqueId);
                break;
            }
            case "Name":
            {
                EnqueuePropertyEvent(Meta.Viewpoint, Meta.IntfAbleToHaveChangeableName.Name);
                break;
            }
            case "OwnerGroup":
            {
                EnqueuePropertyEvent(Meta.Viewpoint.OwnerGroup);
                break;
            }
            case "OwnerBaseGroup":
            {
                EnqueuePropertyEvent(Meta.Viewpoint, Meta.IntfBaseGroupMember.OwnerBaseGroup);
                break;
            }
            case "TileImage":
            {
                EnqueuePropertyEvent(Meta.Viewpoint, Meta.IntfPropertyOwner.TileImage);
                break;
            }
            case "Description":
            {
                EnqueuePropertyEvent(Meta.Viewpoint, Meta.IntfAbleToHaveDescription.Description);
                break;
            }
            case "SerialNumbers":
            {
                EnqueuePropertyEvent(Meta.Viewpoint, Meta.IntfSerialNumberOwner.SerialNumbers);
                break;
            }
            case "IsInFavorites":
            {
                EnqueuePropertyEvent(Meta.Viewpoint, Meta.IntfAbleToBeFavorite.IsInFavorites);
                break;
            }
            case "Id":
            {
                EnqueuePropertyEvent(Meta.Viewpoint, Meta.IntfAbleToHaveId.Id);
                break;
            }
        }
    }

    /// <summary>
    /// Reads parameter 0 as the concrete PropertyDefinitionImpl and returns its wrapper definition;
    /// a null anywhere along the chain gives null. It is called by the two branches whose parameter
    /// 0 is a property definition.
    /// </summary>
    private IModelPropertyDefinition GetWrapperPropertyDefinition(SyncOverAsyncOperationImpl operationImpl)
    {
        return operationImpl.GetParamImpl<PropertyDefinitionImpl>(0)?.PropertyDefinition?.WrapperPropertyDefinition;
    }

    #region IPropertyOwnerImpl, IPropertyValueOwnerImpl implementation

    /// <summary>
    /// Both model owner views expose the wrapper viewpoint, not the viewpoint used by the
    /// operations above.
    /// </summary>
    public IModelPropertyValueOwner ModelPropertyValueOwner => Viewpoint.WrapperViewpoint;

    public IModelPropertyOwner ModelPropertyOwner => Viewpoint.WrapperViewpoint;

    /// <summary>
    /// Returns the collection already known under collectionId if there is one, and otherwise
    /// creates a new one for this viewpoint.
    /// </summary>
    public PropertyCollectionImpl GetDefaultOwnerProperties(ApiObjectIdentifier collectionId) =>
        ObjectManager.GetObjectImpl<PropertyCollectionImpl>(collectionId) ??
        new PropertyCollectionImpl(ObjectManager, this, Viewpoint, collectionId);

    public IModelProperty GetProperty(IModelPropertyQualifier propertyQualifier)
    {
        // Looks the qualifier up in the wrapper's owner properties obtained through
        // GetTemporalOwnerProperties.
        return GetTemporalOwnerProperties().GetProperty(propertyQualifier, true, true);
    }
        
    public IModelOwnerProperties GetTemporalOwnerProperties()
    {
        // Asks the wrapper for its owner properties on each call; this class does not cache the
        // result.
        return Viewpoint.WrapperViewpoint.GetOwnerProperties(true);
    }

    /// <summary>
    /// Reports whether another viewpoint already has the given name. It searches objects of the
    /// viewpoint concept whose name property is Equal to name, then excludes this viewpoint's own
    /// wrapper. For example, if only this viewpoint has that name the result is false, and if a
    /// second viewpoint matches it is true.
    /// </summary>
    public bool CheckSimilarName(string name)
    {
        IPropertiesModelRegistry registry = ObjectManager.PropertiesModelRegistry;
        PropertyConditionScope searchScope =
            registry.SearchPackageRegistry.SearchObjects(
                registry.ConceptsPackageRegistry.ViewpointConcept, 
                registry.PropertyDefinitionsPackageRegistry.NamePropDef, null, 
                (int)Welletec.Polynom.Api.StringCompareOperation.Equal, 0,
                new Wrapper.Common.Extensions.Model.MetaInformation.StringPropertyValueProxy(name, ObjectManager.PropertiesModelRegistry.CommonModelRegistry, null), false);

        // Any is evaluated inside the using block, so the search is consumed before the scope is
        // disposed.
        using (searchScope)
        {
            // Each match's PropertyOwner is compared with this wrapper by reference, so only a
            // different viewpoint object counts.
            return searchScope
                .Search<IModelViewpoint>(new ScopeTemporaryCacheInformation())
                .Any(t => t.PropertyOwner != Viewpoint.WrapperViewpoint);
        }
    }

    #endregion
}

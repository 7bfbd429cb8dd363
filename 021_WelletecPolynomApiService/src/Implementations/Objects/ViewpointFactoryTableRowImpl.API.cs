/*
 * Supplies the property-owner side of the row object: the model owner and value owner both come
 * from the wrapper object of the wrapped row, and property lookups go through the owner properties
 * that wrapper returns. Property collections are looked up by identifier in ObjectManager and
 * created only when none is registered yet.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    using Welletec.Polynom.Api.Service.Implementations.Collections;
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
    using Welletec.Polynom.Api.Service.Internal;
    internal partial class ViewpointFactoryTableRowImpl : IPropertyOwnerImpl
    {
        public IPropertyValueOwner ModelPropertyValueOwner => ViewpointFactoryTableRow.WrapperViewpointFactoryTableRow;
        public IPropertyOwner ModelPropertyOwner => ViewpointFactoryTableRow.WrapperViewpointFactoryTableRow;

        public PropertyCollectionImpl GetDefaultOwnerProperties(ApiObjectIdentifier collectionId)
        {
            // A missing collection is created with this object and the row as its owners, under
            // the identifier the caller asked for.
            return ObjectManager.GetObjectImpl<PropertyCollectionImpl>(collectionId) ?? new PropertyCollectionImpl(ObjectManager, this, ViewpointFactoryTableRow, collectionId);
        }

        public IProperty GetProperty(IPropertyQualifier propertyQualifier) => GetTemporalOwnerProperties().GetProperty(propertyQualifier, true, true);

        public IOwnerProperties GetTemporalOwnerProperties() => ViewpointFactoryTableRow.WrapperViewpointFactoryTableRow.GetOwnerProperties(true);
        /// <summary>
        /// Reports no similar name for any input.
        /// </summary>
        public bool CheckSimilarName(string name) => false;
    }
}

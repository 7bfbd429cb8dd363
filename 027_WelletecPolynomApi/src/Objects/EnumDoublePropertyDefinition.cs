/*
 * Defines an enum property whose entries are double values with descriptions, and turns entries
 * into property value data and serialized ApiPropValueData. Item queries and edits (add, remove,
 * contains) go through ProxyClient.Execute with a method meta. Assignment and conversion are built
 * locally from EnumDoublePropertyValueData. The overrides typed on IEnumWithDescriptionItem cast
 * to IEnumDoubleItem and reach the same typed code, and the object-valued ones use the same method
 * metas as the double overloads.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.Double;
using System;
using System.ComponentModel;

namespace Welletec.Polynom.Api.Objects
{
    internal partial class EnumDoublePropertyDefinition : EnumWithDescriptionPropertyDefinition, IEnumDoublePropertyDefinition
    {
        /// <summary>
        /// Backing slot for Items, handed by reference to EnsureManagedCollection.
        /// </summary>
        private ManagedApiCollection _items;

        public EnumDoublePropertyDefinition(Welletec.Polynom.Api.Metadata.Metas.ApiObjectMeta apiObjectMeta, Int32 objectId) : base(apiObjectMeta, objectId)
        {
        }
        
        public IApiReadOnlyCollection<IEnumDoubleItem> Items
        {
            get
            {
                return EnsureManagedCollection<IEnumDoubleItem>(Meta.EnumDoublePropertyDefinition.Items, ref _items);
            }
        }

        /// <summary>
        /// Uses the same AddItemByValueAndDescription meta as the typed AddItem below. value is
        /// passed as an object with no local type check.
        /// </summary>
        public override IEnumWithDescriptionItem AddItem(object value, String description = null)
        {
            return ProxyClient.Execute<IEnumWithDescriptionItem, IEnumDoublePropertyDefinition>(this, Meta.EnumDoublePropertyDefinition.AddItemByValueAndDescription, value, description);
        }

        /// <summary>
        /// The cast throws InvalidCastException for an item that is not an IEnumDoubleItem.
        /// </summary>
        public override void AssignEnumWithDescriptionPropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract contract, IEnumWithDescriptionItem value)
        {
           AssignEnumDoublePropertyValue(wideOperation, owner, contract , (IEnumDoubleItem) value);
        }

        /// <summary>
        /// Assigns from ready value data. The object returned by AssignPropertyValue must implement
        /// the cast target.
        /// </summary>
        public override IEnumWithDescriptionPropertyValue AssignEnumWithDescriptionPropertyValue(IPropertyValueOwner owner, IContract contract, IEnumWithDescriptionPropertyValueData data)
		{
			return (IEnumWithDescriptionPropertyValue)AssignPropertyValue(owner, contract, data);
        }

        public IEnumDoublePropertyValue AssignEnumDoublePropertyValue(IPropertyValueOwner owner, IContract contract, IEnumDoublePropertyValueData data)
		{
			return (IEnumDoublePropertyValue)AssignPropertyValue(owner, contract, data);
        }

        /// <summary>
        /// Builds value data bound to this definition locally, with no ProxyClient call.
        /// </summary>
        public IEnumDoublePropertyValueData CreateEnumDoublePropertyValueData(System.Double value, String description)
        {
            return new EnumDoublePropertyValueData(this, value, description);
        }

        public bool RemoveItem(System.Double value)
        {
            return ProxyClient.Execute<System.Boolean, IEnumDoublePropertyDefinition>(this, Meta.EnumDoublePropertyDefinition.RemoveItemByValue, value);
        }

        /// <summary>
        /// Same RemoveItemByValue meta as the double overload above; only the static type of value
        /// differs.
        /// </summary>
        public override bool RemoveItem(object value)
        {
            return ProxyClient.Execute<System.Boolean, IEnumDoublePropertyDefinition>(this, Meta.EnumDoublePropertyDefinition.RemoveItemByValue, value);
        }

        /// <summary>
        /// The item is first turned into value data from its Value and Description, then assigned.
        /// </summary>
        public override IEnumWithDescriptionPropertyValue AssignEnumWithDescriptionPropertyValue(IPropertyValueOwner owner, IContract contract, IEnumWithDescriptionItem value)
        {
            return (IEnumWithDescriptionPropertyValue)AssignPropertyValue(owner, contract, CreateEnumDoublePropertyValueData((IEnumDoubleItem) value));
        }

        public override bool Contains(Object value)
        {
            return ProxyClient.Execute<System.Boolean, IEnumDoublePropertyDefinition>(this, Meta.EnumDoublePropertyDefinition.ContainsByValue, value);
        }

        public override bool Contains(Object value, String description)
        {
            return ProxyClient.Execute<System.Boolean, IEnumDoublePropertyDefinition>(this, Meta.EnumDoublePropertyDefinition.ContainsByValueAndDescription, value, description);
        }

        public bool Contains(System.Double value)
        {
            return ProxyClient.Execute<System.Boolean, IEnumDoublePropertyDefinition>(this, Meta.EnumDoublePropertyDefinition.ContainsByValue, value);
        }

        public bool Contains(System.Double value, String description)
        {
            return ProxyClient.Execute<System.Boolean, IEnumDoublePropertyDefinition>(this, Meta.EnumDoublePropertyDefinition.ContainsByValueAndDescription, value, description);
        }

        public override IEnumWithDescriptionPropertyValueData CreateEnumWithDescriptionPropertyValueData(IEnumWithDescriptionItem value)
        {
            return CreateEnumDoublePropertyValueData((IEnumDoubleItem) value);
        }

        public IEnumDoubleItem AddItem(System.Double value, String description = null)
        {
            return ProxyClient.Execute<IEnumDoubleItem, IEnumDoublePropertyDefinition>(this, Meta.EnumDoublePropertyDefinition.AddItemByValueAndDescription, value, description);
        }

        public IEnumDoublePropertyValue AssignEnumDoublePropertyValue(IPropertyValueOwner owner, IContract contract, IEnumDoubleItem value)
        {
            return (IEnumDoublePropertyValue)AssignPropertyValue(owner, contract, CreateEnumDoublePropertyValueData(value));
        }

        /// <summary>
        /// A null wideOperation assigns at once through the overload above. Otherwise the item is
        /// serialized by EnumDoubleToData and handed to AssignPropertyValueWide. value must not be
        /// null in either branch.
        /// </summary>
        public void AssignEnumDoublePropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract contract, IEnumDoubleItem value)
        {
            if (wideOperation == null)
                AssignEnumDoublePropertyValue(owner, contract , value);
            else
                AssignPropertyValueWide(wideOperation, this, owner, contract, EnumDoubleToData(value.Value, value.Description));
        }

        public IEnumDoublePropertyValueData CreateEnumDoublePropertyValueData(IEnumDoubleItem value)
        {
            return CreateEnumDoublePropertyValueData(value.Value, value.Description);
        }

        /// <summary>
        /// The default is value 0 with a null description.
        /// </summary>
        public override IPropertyValueData GetDefaultPropertyValueData()
        {
            return new EnumDoublePropertyValueData(this, 0, null);
        }

        /// <summary>
        /// propertyValue must be an EnumDoubleItemData, whose Value and Description seed new value
        /// data.
        /// </summary>
        public override IPropertyValueData ToApiPropValueDataDeserializeInternal(object propertyValue)
        {
            var data = (EnumDoubleItemData)propertyValue;
            return CreateEnumDoublePropertyValueData(data.Value, data.Description);
        }

        /// <summary>
        /// Null gives null. Otherwise the data must implement IEnumDoubleValue, and its Item is
        /// rebuilt through EnumDoubleToData.
        /// </summary>
        public override ApiPropValueData ToApiPropValueDataSerialize(IPropertyValueData propertyValue)
        {
            if (propertyValue == null)
                return null;
            var v = ((IEnumDoubleValue)propertyValue).Item;
            return EnumDoubleToData(v.Value, v.Description);
        }

        /// <summary>
        /// The argument must be the concrete EnumDoublePropertyValueData class. Its
        /// EnumDoubleItemData becomes the payload, tagged EnumDouble with ValueHash.EmptyHash.
        /// </summary>
        public ApiPropValueData EnumDoubleToData(IEnumDoublePropertyValueData enumDoublePropertyValueData)
		{
			return new ApiPropValueData(PropertyType.EnumDouble, ValueHash.EmptyHash, ((EnumDoublePropertyValueData) enumDoublePropertyValueData).EnumDoubleItemData);
        }

        /// <summary>
        /// For example, 2.5 with description "x" becomes EnumDoublePropertyValueData(this, 2.5,
        /// "x"), then ApiPropValueData of type EnumDouble.
        /// </summary>
        public ApiPropValueData EnumDoubleToData(System.Double value, String description)
        {
            return  EnumDoubleToData(CreateEnumDoublePropertyValueData(value, description));
        }

    }
}

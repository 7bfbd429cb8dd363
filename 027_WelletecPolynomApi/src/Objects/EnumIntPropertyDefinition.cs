/*
 * Defines an enum property whose entries are integers with descriptions, and converts entries into
 * property value data and serialized ApiPropValueData. Adding, removing and membership checks run
 * through ProxyClient.Execute with a method meta. Building, assigning and serializing value data
 * happen locally through EnumIntPropertyValueData. The overrides typed on IEnumWithDescriptionItem
 * cast to IEnumIntItem and forward to the integer code, and the object-valued ones use the same
 * metas as the Int32 overloads.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.Int;
using System;
using System.ComponentModel;

namespace Welletec.Polynom.Api.Objects
{
    internal partial class EnumIntPropertyDefinition : EnumWithDescriptionPropertyDefinition, IEnumIntPropertyDefinition
    {
        /// <summary>
        /// Backing slot for Items, passed by reference to EnsureManagedCollection.
        /// </summary>
        private ManagedApiCollection _items;

        public EnumIntPropertyDefinition(Welletec.Polynom.Api.Metadata.Metas.ApiObjectMeta apiObjectMeta, Int32 objectId) : base(apiObjectMeta, objectId)
        {
        }
        
        public IApiReadOnlyCollection<IEnumIntItem> Items
        {
            get
            {
                return EnsureManagedCollection<IEnumIntItem>(Meta.EnumIntPropertyDefinition.Items, ref _items);
            }
        }

        public bool RemoveItem(System.Int32 value)
        {
            return ProxyClient.Execute<System.Boolean, IEnumIntPropertyDefinition>(this, Meta.EnumIntPropertyDefinition.RemoveItemByValue, value);
        }

        /// <summary>
        /// Assigns from ready value data. The object returned by AssignPropertyValue must implement
        /// the cast target.
        /// </summary>
        public override IEnumWithDescriptionPropertyValue AssignEnumWithDescriptionPropertyValue(IPropertyValueOwner owner, IContract contract, IEnumWithDescriptionPropertyValueData data)
		{
			return (IEnumWithDescriptionPropertyValue)AssignPropertyValue(owner, contract, data);
        }

        public IEnumIntPropertyValue AssignEnumIntPropertyValue(IPropertyValueOwner owner, IContract contract, IEnumIntPropertyValueData data)
		{
			return (IEnumIntPropertyValue)AssignPropertyValue(owner, contract, data);
        }

        /// <summary>
        /// Creates value data tied to this definition locally, without a ProxyClient call.
        /// </summary>
        public IEnumIntPropertyValueData CreateEnumIntPropertyValueData(System.Int32 value, String description)
        {
            return new EnumIntPropertyValueData(this, value, description);
        }

        /// <summary>
        /// Shares the AddItemByValueAndDescription meta with the Int32 AddItem. The object value
        /// gets no local type check.
        /// </summary>
        public override IEnumWithDescriptionItem AddItem(object value, String description = null)
        {
            return ProxyClient.Execute<IEnumWithDescriptionItem, IEnumIntPropertyDefinition>(this, Meta.EnumIntPropertyDefinition.AddItemByValueAndDescription, value, description);
        }

        /// <summary>
        /// Same RemoveItemByValue meta as the Int32 overload; only the static type of value
        /// differs.
        /// </summary>
        public override bool RemoveItem(object value)
        {
            return ProxyClient.Execute<System.Boolean, IEnumIntPropertyDefinition>(this, Meta.EnumIntPropertyDefinition.RemoveItemByValue, value);
        }

        /// <summary>
        /// The cast throws InvalidCastException for a non-integer item. The item's Value and
        /// Description become value data before assignment.
        /// </summary>
        public override IEnumWithDescriptionPropertyValue AssignEnumWithDescriptionPropertyValue(IPropertyValueOwner owner, IContract contract, IEnumWithDescriptionItem value)
        {
            return (IEnumWithDescriptionPropertyValue)AssignPropertyValue(owner, contract, CreateEnumIntPropertyValueData((IEnumIntItem) value));
        }

        public override void AssignEnumWithDescriptionPropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract contract, IEnumWithDescriptionItem value)
        {
           AssignEnumIntPropertyValue(wideOperation, owner, contract , (IEnumIntItem) value);
        }

        public override bool Contains(Object value)
        {
            return ProxyClient.Execute<System.Boolean, IEnumIntPropertyDefinition>(this, Meta.EnumIntPropertyDefinition.ContainsByValue, value);
        }

        public override bool Contains(Object value, String description)
        {
            return ProxyClient.Execute<System.Boolean, IEnumIntPropertyDefinition>(this, Meta.EnumIntPropertyDefinition.ContainsByValueAndDescription, value, description);
        }

        public bool Contains(System.Int32 value)
        {
            return ProxyClient.Execute<System.Boolean, IEnumIntPropertyDefinition>(this, Meta.EnumIntPropertyDefinition.ContainsByValue, value);
        }

        public bool Contains(System.Int32 value, String description)
        {
            return ProxyClient.Execute<System.Boolean, IEnumIntPropertyDefinition>(this, Meta.EnumIntPropertyDefinition.ContainsByValueAndDescription, value, description);
        }

        public IEnumIntItem AddItem(System.Int32 value, String description = null)
        {
            return ProxyClient.Execute<IEnumIntItem, IEnumIntPropertyDefinition>(this, Meta.EnumIntPropertyDefinition.AddItemByValueAndDescription, value, description);
        }

        public IEnumIntPropertyValue AssignEnumIntPropertyValue(IPropertyValueOwner owner, IContract contract, IEnumIntItem value)
        {
            return (IEnumIntPropertyValue)AssignPropertyValue(owner, contract, CreateEnumIntPropertyValueData(value));
        }

        /// <summary>
        /// Without a wideOperation the value is assigned directly through the overload above. With
        /// one, the item is serialized by EnumIntToData and passed to AssignPropertyValueWide.
        /// value is dereferenced in both branches, so it must not be null.
        /// </summary>
        public void AssignEnumIntPropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract contract, IEnumIntItem value)
        {
            if (wideOperation == null)
                AssignEnumIntPropertyValue(owner, contract , value);
            else
                AssignPropertyValueWide(wideOperation, this, owner, contract, EnumIntToData(value.Value, value.Description));
        }

        public override IEnumWithDescriptionPropertyValueData CreateEnumWithDescriptionPropertyValueData(IEnumWithDescriptionItem value)
        {
            return CreateEnumIntPropertyValueData((IEnumIntItem) value);
        }

        public IEnumIntPropertyValueData CreateEnumIntPropertyValueData(IEnumIntItem value)
        {
            return CreateEnumIntPropertyValueData(value.Value, value.Description);
        }

        public override IPropertyValueData GetDefaultPropertyValueData()
        {
            // The default is value 0 with a null description.
            return new EnumIntPropertyValueData(this, 0, null);
        }

        /// <summary>
        /// propertyValue must be an EnumIntItemData; its Value and Description seed new value data.
        /// </summary>
        public override IPropertyValueData ToApiPropValueDataDeserializeInternal(object propertyValue)
        {
            var data = (EnumIntItemData)propertyValue;
            return CreateEnumIntPropertyValueData(data.Value, data.Description);
        }

        /// <summary>
        /// Null yields null. Otherwise the data must implement IEnumIntValue, and its Item is
        /// converted back through EnumIntToData.
        /// </summary>
        public override ApiPropValueData ToApiPropValueDataSerialize(IPropertyValueData propertyValue)
        {
            if (propertyValue == null)
                return null;
            var v = ((IEnumIntValue)propertyValue).Item;
            return EnumIntToData(v.Value, v.Description);
        }

        /// <summary>
        /// The argument must be the concrete EnumIntPropertyValueData class. Its EnumIntItemData is
        /// the payload, tagged EnumInt with ValueHash.EmptyHash.
        /// </summary>
        public ApiPropValueData EnumIntToData(IEnumIntPropertyValueData enumIntPropertyValueData)
		{
			return new ApiPropValueData(PropertyType.EnumInt, ValueHash.EmptyHash, ((EnumIntPropertyValueData) enumIntPropertyValueData).EnumIntItemData);
        }

        /// <summary>
        /// For example, 3 with description "x" becomes EnumIntPropertyValueData(this, 3, "x"), then
        /// ApiPropValueData of type EnumInt.
        /// </summary>
        public ApiPropValueData EnumIntToData(System.Int32 value, String description)
        {
            return  EnumIntToData(CreateEnumIntPropertyValueData(value, description));
        }

    }
}

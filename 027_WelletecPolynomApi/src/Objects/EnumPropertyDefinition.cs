/*
 * Describes an enumeration property on the client side. Items come from a managed collection, and
 * each string assignment is wrapped in an EnumPropertyValueData before it reaches the base
 * assignment routines. Serialization wraps that data in an ApiPropValueData tagged
 * PropertyType.Enum with an empty hash, and deserialization expects the raw value to be a string.
 * Adding an item runs remotely through ProxyClient.Execute.
 */
using System;
using System.Linq;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common.Values.EnumValue;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Collections;

namespace Welletec.Polynom.Api.Objects
{
    internal class EnumPropertyDefinition : SimpleRowPropertyDefinition, IEnumPropertyDefinition
    {
        public EnumPropertyDefinition(ApiObjectMeta apiObjectMeta, int objectId) :
            base(apiObjectMeta, objectId)
        {
        }

        private ManagedApiCollection _items;
        public IApiReadOnlyCollection<IEnumPropertyDefinitionItem> Items
        {
            get
            {
                return EnsureManagedCollection<IEnumPropertyDefinitionItem>(Meta.EnumPropertyDefinition.Items, ref _items);
            }
        }

        public IEnumPropertyValue AssignEnumPropertyValue(IPropertyValueOwner owner, IContract contract, string value)
        {
            // The string is first wrapped by CreateEnumPropertyValueData, so this overload and the
            // data overload end in the same AssignPropertyValue call.
            return (IEnumPropertyValue)AssignPropertyValue(owner, contract, CreateEnumPropertyValueData(value));
        }

        public void AssignEnumPropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract contract, string value)
        {
            if (wideOperation == null)
            {
                // A null wide operation falls back to a direct assignment whose returned value is
                // discarded, so this overload yields nothing either way.
                AssignEnumPropertyValue(owner, contract, value);
                return;
            }
            AssignPropertyValueWide(wideOperation, this, owner, contract, EnumToData(value));
        }

        public IEnumPropertyValue AssignEnumPropertyValue(IPropertyValueOwner owner, IContract contract, IEnumPropertyValueData data)
        {
            return (IEnumPropertyValue)AssignPropertyValue(owner, contract, data);
        }

        public  IEnumPropertyValueData CreateEnumPropertyValueData(string value)
        {
            return new EnumPropertyValueData(this, value);
        }
        /// <summary>
        /// Добавляет выбираемое значение в объект
        /// </summary>
        /// <param name="item">Значения</param>
        public IEnumPropertyDefinitionItem AddItem(string item)
        {
            return ProxyClient.Execute<IEnumPropertyDefinitionItem, IEnumPropertyDefinition>(this, Meta.EnumPropertyDefinition.AddItemByItem, item);
        }
        
        public override IPropertyValueData GetDefaultPropertyValueData()
        {
            // With no items FirstOrDefault yields null, so the default value carries a null string
            // instead of failing.
            return new EnumPropertyValueData(this, Items.FirstOrDefault()?.Value);
        }

        public override IPropertyValueData ToApiPropValueDataDeserializeInternal(object propertyValue)
        {
            // A non-string payload throws InvalidCastException here, while null passes through as
            // a null value.
            return CreateEnumPropertyValueData((string)propertyValue);
        }

        public override ApiPropValueData ToApiPropValueDataSerialize(IPropertyValueData propertyValue)
        {
            if (propertyValue == null)
                return null;

            // A non-null IEnumValue whose Item is null serializes as a null string through the
            // string overload, whereas a null propertyValue yields no data at all.
            return EnumToData(((IEnumValue)propertyValue).Item?.Value);
        }

        public static ApiPropValueData EnumToData(IEnumPropertyValueData enumPropertyValueData)
        {
            // The data must be the concrete EnumPropertyValueData, because its EnumItemData is
            // read directly; the hash is always EmptyHash.
            return new ApiPropValueData(PropertyType.Enum, Common.Values.ValueHash.EmptyHash, ((EnumPropertyValueData)enumPropertyValueData).EnumItemData);
        }

        public ApiPropValueData EnumToData(string value)
        {
            return EnumToData(CreateEnumPropertyValueData(value));
        }
    }
}

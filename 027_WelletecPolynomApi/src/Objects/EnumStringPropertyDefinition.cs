using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.String;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Common.Values;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Definition of an enumerated property with string values and descriptions; it works locally
    /// with value data instead of the server calls the base uses.
    /// </summary>
    internal class EnumStringPropertyDefinition : EnumWithDescriptionPropertyDefinition,
        IEnumStringPropertyDefinition
    {
        public EnumStringPropertyDefinition(ApiObjectMeta apiObjectMeta, int objectId) :
            base(apiObjectMeta, objectId)
        {
        }

        private ManagedApiCollection _items;
        /// <summary>
        /// Hides the base Items with the string-item type and keeps its own cache, so it and the
        /// base property can hold separate collections.
        /// </summary>
        public new IApiReadOnlyCollection<IEnumStringItem> Items
        {
            get { return EnsureManagedCollection<IEnumStringItem>(Meta.EnumStringPropertyDefinition.Items, ref _items); }
        }

        /// <summary>
        /// The item must be an IEnumStringItem, otherwise the cast throws.
        /// </summary>
        public override void AssignEnumWithDescriptionPropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract contract, IEnumWithDescriptionItem value)
        {
            AssignEnumStringPropertyValue(wideOperation, owner, contract, (IEnumStringItem)value);
        }

        /// <summary>
        /// Same server call as the object overload, typed for strings.
        /// </summary>
        public bool RemoveItem(string value)
        {
            return ProxyClient.Execute<bool, IEnumStringPropertyDefinition>(this, Meta.EnumStringPropertyDefinition.RemoveItemByValue, value);
        }

        public override IEnumWithDescriptionPropertyValue AssignEnumWithDescriptionPropertyValue(IPropertyValueOwner owner, IContract contract,
            IEnumWithDescriptionPropertyValueData data)
        {
            return (IEnumWithDescriptionPropertyValue)AssignPropertyValue(owner, contract, data);
        }

        public IEnumStringPropertyValue AssignEnumStringPropertyValue(IPropertyValueOwner owner, IContract contract, IEnumStringPropertyValueData data)
        {
            return (IEnumStringPropertyValue)AssignPropertyValue(owner, contract, data);
        }

        /// <summary>
        /// Добавляет выбираемое значение в объект
        /// </summary>
        /// <param name="value">Значения</param>
        /// <param name="description">Описание</param>
        public override IEnumWithDescriptionItem AddItem(object value, string description = null)
        {
            // Uses the string definition's server method, not the base one, though it returns the
            // base item type.
            return ProxyClient.Execute<IEnumWithDescriptionItem, IEnumStringPropertyDefinition>(this, Meta.EnumStringPropertyDefinition.AddItemByValueAndDescription, value, description);
        }

        /// <summary>
        /// Удаление выбираемого значения из объекта
        /// </summary>
        /// <param name="value">Значения</param>
        public override bool RemoveItem(object value)
        {
            return ProxyClient.Execute<bool, IEnumStringPropertyDefinition>(this, Meta.EnumStringPropertyDefinition.RemoveItemByValue, value);
        }
        /// <summary>
        /// Создать контейнер для поддержания значения свойства с перечислениям строковых значений
        /// </summary>
        /// <param name="value">Значение</param>
        /// <param name="description">Описание</param>
        public IEnumStringPropertyValueData CreateEnumStringPropertyValueData(string value, string description)
        {
            return new EnumStringPropertyValueData(this, value, description);
        }

        public override IEnumWithDescriptionPropertyValue AssignEnumWithDescriptionPropertyValue(IPropertyValueOwner owner, IContract contract, IEnumWithDescriptionItem value)
        {
            // Builds the data locally from the item's value and description; a non-string item
            // throws on the cast.
            return (IEnumWithDescriptionPropertyValue)AssignPropertyValue(owner, contract, CreateEnumStringPropertyValueData((IEnumStringItem)value));
        }

        /// <summary>
        /// Проверить наличие переданного значения в множестве
        /// </summary>
        /// <param name="value">Проверяемое значение</param>
        /// <returns>
        ///     true - представляемое значение есть в составе множества
        ///     false - представляемого значения нет в множестве
        /// </returns>
        public override bool Contains(object value)
        {
            // The object and string overloads send the same server request, so both behave alike.
            return ProxyClient.Execute<bool, IEnumStringPropertyDefinition>(this, Meta.EnumStringPropertyDefinition.ContainsByValue, value);
        }

        /// <summary>
        /// Проверить наличие переданного значения в множестве
        /// </summary>
        /// <param name="value">Проверяемое значение</param>
        /// <param name="description">Описание</param>
        /// <returns>
        ///     true - представляемое значение есть в составе множества
        ///     false - представляемого значения нет в множестве
        /// </returns>
        public override bool Contains(object value, string description)
        {
            return ProxyClient.Execute<bool, IEnumStringPropertyDefinition>(this, Meta.EnumStringPropertyDefinition.ContainsByValueAndDescription, value, description);
        }

        /// <summary>
        /// Проверить наличие переданного значения в множестве
        /// </summary>
        /// <param name="value">Проверяемое значение</param>
        /// <returns>
        ///     true - представляемое значение есть в составе множества
        ///     false - представляемого значения нет в множестве
        /// </returns>
        public bool Contains(string value)
        {
            return ProxyClient.Execute<bool, IEnumStringPropertyDefinition>(this, Meta.EnumStringPropertyDefinition.ContainsByValue, value);
        }

        /// <summary>
        /// Проверить наличие переданного значения в множестве
        /// </summary>
        /// <param name="value">Проверяемое значение</param>
        /// <param name="description">Описание</param>
        /// <returns>
        ///     true - представляемое значение есть в составе множества
        ///     false - представляемого значения нет в множестве
        /// </returns>
        public bool Contains(string value, string description)
        {
            return ProxyClient.Execute<bool, IEnumStringPropertyDefinition>(this, Meta.EnumStringPropertyDefinition.ContainsByValueAndDescription, value, description);
        }

        /// <summary>
        /// Добавляет выбираемое значение в объект
        /// </summary>
        /// <param name="value">Значения</param>
        /// <param name="description">Описание</param>
        public IEnumStringItem AddItem(string value, string description = null)
        {
            return ProxyClient.Execute<IEnumStringItem, IEnumStringPropertyDefinition>(this, Meta.EnumStringPropertyDefinition.AddItemByValueAndDescription, value, description);
        }

        public IEnumStringPropertyValue AssignEnumStringPropertyValue(IPropertyValueOwner owner, IContract contract, IEnumStringItem value)
        {
            // A null item throws here, since its Value and Description are read.
            return (IEnumStringPropertyValue)AssignPropertyValue(owner, contract, CreateEnumStringPropertyValueData(value));
        }

        /// <summary>
        /// Назначить значение свойства как броадкаст 
        /// </summary>
        public void AssignEnumStringPropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract contract, IEnumStringItem value)
        {
            // Without a wide operation the value is assigned at once; otherwise it is queued as
            // transfer data built from the item's value and description.
            if (wideOperation == null)
            {
                AssignEnumStringPropertyValue(owner, contract, value);
                return;
            }
            // The item is dereferenced, so a null value throws in bulk mode too.
            AssignPropertyValueWide(wideOperation, this, owner, contract, EnumStringToData(value.Value, value.Description));
        }
        
        public override IEnumWithDescriptionPropertyValueData CreateEnumWithDescriptionPropertyValueData(IEnumWithDescriptionItem value)
        {
            return CreateEnumStringPropertyValueData((IEnumStringItem)value);
        }

        /// <summary>
        /// Создать контейнер для поддержания значения свойства с перечислениям строковых значений
        /// </summary>
        /// <param name="value">Строковый элемент перечисления</param>
        public IEnumStringPropertyValueData CreateEnumStringPropertyValueData(IEnumStringItem value)
        {
            return CreateEnumStringPropertyValueData(value.Value, value.Description);
        }

        public override IPropertyValueData GetDefaultPropertyValueData()
        {
            // The default is empty: both value and description are null, unlike the plain enum,
            // which takes its first item.
            return new EnumStringPropertyValueData(this, null, null);
        }

        public override IPropertyValueData ToApiPropValueDataDeserializeInternal(object propertyValue)
        {
            // Deserialized string enums arrive as EnumStringItemData; other payloads throw on the
            // cast.
            var @enum = (EnumStringItemData)propertyValue;
            return CreateEnumStringPropertyValueData(@enum.Value, @enum.Description);
        }

        public override ApiPropValueData ToApiPropValueDataSerialize(IPropertyValueData propertyValue)
        {
            if (propertyValue == null)
                return null;

            // Unlike the plain enum, a null Item is not guarded here and throws on the next line.
            var value = ((IEnumStringValue)propertyValue).Item;
            return EnumStringToData(value.Value, value.Description);
        }

        public ApiPropValueData EnumStringToData(IEnumStringPropertyValueData enumStringPropertyValueData)
        {
            // Only EnumStringPropertyValueData is accepted; the hash is always the empty hash.
            return new ApiPropValueData(PropertyType.EnumString, ValueHash.EmptyHash, ((EnumStringPropertyValueData)enumStringPropertyValueData).EnumStringItemData);
        }

        public ApiPropValueData EnumStringToData(string value, string description)
        {
            return EnumStringToData(CreateEnumStringPropertyValueData(value, description));
        }
    }
}

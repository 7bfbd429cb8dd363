/*
 * Represents a property definition whose enum items carry bool values. Adding, removing and
 * looking up items are sent to the server through ProxyClient.Execute, each with its own
 * EnumBoolPropertyDefinition metadata operation. Assigning a value to an owner first builds
 * EnumBoolPropertyValueData through CreateEnumBoolPropertyValueData, then passes it to
 * AssignPropertyValue, or to AssignPropertyValueWide when a wide operation is given. Overrides
 * that take base enum types cast their arguments to the bool interfaces and delegate to the bool
 * overloads. Serialization wraps the value data in ApiPropValueData together with a hash of its
 * bytes.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.Bool;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Определение свойства "Вариант"
    /// </summary>
    internal class EnumBoolPropertyDefinition : EnumWithDescriptionPropertyDefinition, IEnumBoolPropertyDefinition
    {
        /// <summary>
        /// Holds the collection behind Items; it is passed by reference to EnsureManagedCollection
        /// on each Items access.
        /// </summary>
        private ManagedApiCollection _items;

        /// <summary>
        /// Конструктор модели API
        /// </summary>
        /// <param name="apiObjectMeta">Метаданные объекта</param>
        /// <param name="objectId">Id объекта</param>
        public EnumBoolPropertyDefinition(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        {
        }

        #region properties

        /// <inheritdoc/>
        public IApiReadOnlyCollection<IEnumBoolItem> Items => EnsureManagedCollection<IEnumBoolItem>(Meta.EnumBoolPropertyDefinition.Items, ref _items);

        #endregion

        /// <inheritdoc/>
        public override void AssignEnumWithDescriptionPropertyValue(IWideOperation wideOperation,
            IPropertyValueOwner owner,
            IContract contract,
            IEnumWithDescriptionItem value)
        {
            // The cast throws InvalidCastException for an item that is not an IEnumBoolItem; the
            // bool overload it calls also handles a null wideOperation.
            AssignEnumBoolPropertyValue(wideOperation, owner, contract, (IEnumBoolItem)value);
        }

        /// <inheritdoc/>
        public override IEnumWithDescriptionItem AddItem(object value, string description = null)
        {
            // The value is sent as an object, so this override checks nothing about it locally;
            // the result is typed as the base item interface.
            return ProxyClient.Execute<IEnumWithDescriptionItem, IEnumBoolPropertyDefinition>(
                this,
                Meta.EnumBoolPropertyDefinition.AddItemByValueAndDescription,
                value,
                description);
        }

        /// <inheritdoc/>
        public override IEnumWithDescriptionPropertyValue AssignEnumWithDescriptionPropertyValue(IPropertyValueOwner owner,
            IContract contract,
            IEnumWithDescriptionPropertyValueData data)
        {
            // The object returned by AssignPropertyValue is cast, so the call throws if it does
            // not implement the requested value interface.
            return (IEnumWithDescriptionPropertyValue)AssignPropertyValue(owner, contract, data);
        }

        /// <inheritdoc />
        public IEnumBoolPropertyValue AssignEnumBoolPropertyValue(IPropertyValueOwner owner,
            IContract contract,
            IEnumBoolPropertyValueData data)
            => (IEnumBoolPropertyValue)AssignPropertyValue(owner, contract, data);

        /// <summary>
        /// Удаляет из определения свойства вариант со значением <paramref name="value"/>.
        /// </summary>
        /// <param name="value">Значение варианта.</param>
        /// <returns><value>true</value>, если элемент был удалён. В противном случае <value>false</value>.</returns>
        public bool RemoveItem(bool value) =>
            ProxyClient.Execute<bool, IEnumBoolPropertyDefinition>(
                this,
                Meta.EnumBoolPropertyDefinition.RemoveItemByValue,
                value);

        /// <inheritdoc/>
        public IEnumBoolPropertyValueData CreateEnumBoolPropertyValueData(bool value, string description)
            => new EnumBoolPropertyValueData(this, value, description);

        /// <inheritdoc/>
        public override IEnumWithDescriptionPropertyValue AssignEnumWithDescriptionPropertyValue(IPropertyValueOwner owner,
            IContract contract,
            IEnumWithDescriptionItem value)
            => (IEnumWithDescriptionPropertyValue)AssignPropertyValue(owner, contract, CreateEnumBoolPropertyValueData((IEnumBoolItem)value));

        /// <inheritdoc/>
        public override bool Contains(object value)
        {
            // Uses the same ContainsByValue operation as the bool overload; only the static
            // parameter type differs.
            return ProxyClient.Execute<bool, IEnumBoolPropertyDefinition>(
                this,
                Meta.EnumBoolPropertyDefinition.ContainsByValue,
                value);
        }

        /// <inheritdoc/>
        public override bool Contains(object value, string description)
        {
            // Shares ContainsByValueAndDescription with the bool overload Contains(bool, string).
            return ProxyClient.Execute<bool, IEnumBoolPropertyDefinition>(
                this,
                Meta.EnumBoolPropertyDefinition.ContainsByValueAndDescription,
                value, description);
        }

        /// <summary>
        /// Проверяет наличие варианта перечисления с значением <paramref name="value"/>.
        /// </summary>
        /// <param name="value">Значение варианта.</param>
        /// <returns><value>true</value>, если вариант с переданным значением присутствует. В противном случае <value>false</value>.</returns>
        public bool Contains(bool value)
        {
            // Bool-typed entry point that sends the same request as Contains(object).
            return ProxyClient.Execute<bool, IEnumBoolPropertyDefinition>(
                this,
                Meta.EnumBoolPropertyDefinition.ContainsByValue,
                value);
        }

        /// <summary>
        /// Проверяет наличие варианта перечисления с значением <paramref name="value"/> и комментарием <paramref name="description"/>.
        /// </summary>
        /// <param name="value">Значение варианта.</param>
        /// <param name="description">Комментарий варианта.</param>
        /// <returns><value>true</value>, если вариант с переданными значением и комментарием присутствует. В противном случае <value>false</value>.</returns>
        public bool Contains(bool value, string description)
        {
            // Matches on both value and description in one server call.
            return ProxyClient.Execute<bool, IEnumBoolPropertyDefinition>(
                this,
                Meta.EnumBoolPropertyDefinition.ContainsByValueAndDescription,
                value, description);
        }

        /// <inheritdoc/>
        public override IEnumWithDescriptionPropertyValueData CreateEnumWithDescriptionPropertyValueData(IEnumWithDescriptionItem value)
            => CreateEnumBoolPropertyValueData((IEnumBoolItem)value);

        /// <inheritdoc />
        public IEnumBoolPropertyValue AssignEnumBoolPropertyValue(IPropertyValueOwner owner,
            IContract contract,
            IEnumBoolItem value)
            => (IEnumBoolPropertyValue)AssignPropertyValue(owner, contract, CreateEnumBoolPropertyValueData(value));

        /// <inheritdoc />
        public void AssignEnumBoolPropertyValue(IWideOperation wideOperation,
            IPropertyValueOwner owner,
            IContract contract,
            IEnumBoolItem value)
        {
            // Without a wide operation, the item is assigned immediately through the returning
            // overload, and its result is discarded.
            if (wideOperation == null)
            {
                AssignEnumBoolPropertyValue(owner, contract, value);
                return;
            }

            // The wide path needs serialized ApiPropValueData rather than value data; a null item
            // throws NullReferenceException here when Value is read.
            var data = EnumBoolToData(value.Value, value.Description);
            AssignPropertyValueWide(wideOperation, this, owner, contract, data);
        }

        /// <inheritdoc/>
        public IEnumBoolPropertyValueData CreateEnumBoolPropertyValueData(IEnumBoolItem value)
            => CreateEnumBoolPropertyValueData(value.Value, value.Description);

        /// <inheritdoc/>
        public override bool RemoveItem(object value) =>
            ProxyClient.Execute<bool, IEnumBoolPropertyDefinition>(
                this,
                Meta.EnumBoolPropertyDefinition.RemoveItemByValue,
                value);

        /// <summary>
        /// Добавляет в определение свойства вариант перечисления со значением <paramref name="value"/>.
        /// </summary>
        /// <param name="value">Значение варианта.</param>
        /// <param name="description">Комментарий к перечислению.</param>
        /// <returns>Указатель на созданный элемент.</returns>
        public IEnumBoolItem AddItem(bool value, string description = null) =>
            ProxyClient.Execute<IEnumBoolItem, IEnumBoolPropertyDefinition>(
                this,
                Meta.EnumBoolPropertyDefinition.AddItemByValueAndDescription,
                value,
                description);

        /// <inheritdoc/>
        public override IPropertyValueData GetDefaultPropertyValueData() => new EnumBoolPropertyValueData(this, false, null);

        /// <inheritdoc/>
        public override IPropertyValueData ToApiPropValueDataDeserializeInternal(object propertyValue)
        {
            // Deserialization expects an EnumBoolItemData payload; any other type causes an
            // InvalidCastException.
            EnumBoolItemData enumBoolItemData = (EnumBoolItemData)propertyValue;
            return CreateEnumBoolPropertyValueData(enumBoolItemData.Value, enumBoolItemData.Description);
        }

        /// <inheritdoc/>
        public override ApiPropValueData ToApiPropValueDataSerialize(IPropertyValueData propertyValue)
        {
            // A null value serializes to null instead of throwing.
            if (propertyValue == null)
                return null;
            // The incoming value data must implement IEnumBoolValue, and its Item supplies both
            // the value and the description.
            var item = ((IEnumBoolValue)propertyValue).Item;
            return EnumBoolToData(item.Value, item.Description);
        }

        /// <summary>
        /// The hash is computed from ToBytes of the value data, and the payload is read through a
        /// cast to the concrete EnumBoolPropertyValueData, so other implementations of the
        /// interface cause an InvalidCastException here.
        /// </summary>
        private static ApiPropValueData EnumBoolToData(IEnumBoolPropertyValueData enumBoolPropertyValueData)
            => new ApiPropValueData(PropertyType.EnumBool, ValueHash.Create(enumBoolPropertyValueData.ToBytes()), ((EnumBoolPropertyValueData)enumBoolPropertyValueData).EnumBoolItemData);

        /// <summary>
        /// Builds fresh value data from a value and description, then serializes it, which lets the
        /// wide assignment and ToApiPropValueDataSerialize share one path.
        /// </summary>
        private ApiPropValueData EnumBoolToData(bool value, string description)
            => EnumBoolToData(CreateEnumBoolPropertyValueData(value, description));
    }
}

/*
 * Abstract base for enumeration-with-description properties whose operations are remote calls by
 * default. Each virtual member sends its arguments through ProxyClient.Execute with a meta method
 * key and returns the server's answer. Contains has no default and must come from subclasses.
 * Assignment comes in three shapes: by item, by prepared value data and through a wide operation;
 * the data shape serializes first. EnumStringPropertyDefinition overrides each of these virtual
 * members, building value data locally instead.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.String;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Common.Values;

namespace Welletec.Polynom.Api.Objects
{
    internal abstract class EnumWithDescriptionPropertyDefinition : RowPropertyDefinition,
        IEnumWithDescriptionPropertyDefinition
    {
        protected EnumWithDescriptionPropertyDefinition(ApiObjectMeta apiObjectMeta, int objectId) :
            base(apiObjectMeta, objectId)
        {
        }

        /// <summary>
        /// Backing slot passed by reference to EnsureManagedCollection with the Items meta key;
        /// EnumStringPropertyDefinition hides Items with its own slot and key.
        /// </summary>
        private ManagedApiCollection _items;
        public IApiReadOnlyCollection<IEnumWithDescriptionItem> Items
        {
            get { return EnsureManagedCollection<IEnumWithDescriptionItem>(Meta.EnumWithDescriptionPropertyDefinition.Items, ref _items); }
        }

        /// <summary>
        /// Добавляет выбираемое значение в объект
        /// </summary>
        /// <param name="value">Значения</param>
        /// <param name="description">Описание</param>
        public virtual IEnumWithDescriptionItem AddItem(object value, string description = null)
        {
            // The server creates the item, and a null description is sent as it is.
            return ProxyClient.Execute<IEnumWithDescriptionItem, IEnumWithDescriptionPropertyDefinition>(this, Meta.EnumWithDescriptionPropertyDefinition.AddItemByValueAndDescription, value, description);
        }

        /// <summary>
        /// Проверить наличие переданного значения в множестве
        /// </summary>
        /// <param name="value">Проверяемое значение</param>
        /// <returns>
        ///     true - представляемое значение есть в составе множества
        ///     false - представляемого значения нет в множестве
        /// </returns>
        public abstract bool Contains(object value);

        /// <summary>
        /// Проверить наличие переданного значения в множестве
        /// </summary>
        /// <param name="value">Проверяемое значение</param>
        /// <param name="description">Описание</param>
        /// <returns>
        ///     true - представляемое значение есть в составе множества
        ///     false - представляемого значения нет в множестве
        /// </returns>
        public abstract bool Contains(object value, string description);

        /// <summary>
        /// Удаление выбираемого значения из объекта
        /// </summary>
        /// <param name="value">Значения</param>
        public virtual bool RemoveItem(object value)
        {
            return ProxyClient.Execute<bool, IEnumWithDescriptionPropertyDefinition>(this, Meta.EnumWithDescriptionPropertyDefinition.RemoveItemByValue, value);
        }

        public virtual IEnumWithDescriptionPropertyValue AssignEnumWithDescriptionPropertyValue(IPropertyValueOwner owner, IContract contract, IEnumWithDescriptionItem value)
        {
            // The item object is sent as an argument, and the resulting value comes back from the
            // server rather than being built locally.
            return ProxyClient.Execute<IEnumWithDescriptionPropertyValue, IEnumWithDescriptionPropertyDefinition>(this, Meta.EnumWithDescriptionPropertyDefinition.AssignEnumWithDescriptionPropertyValueByOwnerAndContractAndValue, owner, contract, value);
        }

        public virtual void AssignEnumWithDescriptionPropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract contract, IEnumWithDescriptionItem value)
        {
            // The wide operation is forwarded as given, including null, and the call returns
            // nothing.
            ProxyClient.Execute<IEnumWithDescriptionPropertyDefinition>(this, Meta.EnumWithDescriptionPropertyDefinition.AssignEnumWithDescriptionPropertyValueByWideOperationAndOwnerAndContractAndValue, wideOperation, owner, contract, value);
        }
        
        public virtual IEnumWithDescriptionPropertyValue AssignEnumWithDescriptionPropertyValue(IPropertyValueOwner owner, IContract contract, IEnumWithDescriptionPropertyValueData data)
        {
            // Value data is converted to its ApiPropValueData form before sending, so the server
            // receives serialized data rather than the object itself.
            return ProxyClient.Execute<IEnumWithDescriptionPropertyValue, IEnumWithDescriptionPropertyDefinition>(this, Meta.EnumWithDescriptionPropertyDefinition.AssignEnumWithDescriptionPropertyValueByOwnerAndContractAndData, owner, contract, PropertyValue.GetApiPropValueDataSerialize(data));
        }

        public virtual IEnumWithDescriptionPropertyValueData CreateEnumWithDescriptionPropertyValueData(IEnumWithDescriptionItem value)
        {
            // Even building value data is a server call here, whereas the string subclass
            // constructs it in memory from the item's Value and Description.
            return ProxyClient.Execute<IEnumWithDescriptionPropertyValueData, IEnumWithDescriptionPropertyDefinition>(this, Meta.EnumWithDescriptionPropertyDefinition.CreateEnumWithDescriptionPropertyValueDataByValue, value);
        }
    }
}

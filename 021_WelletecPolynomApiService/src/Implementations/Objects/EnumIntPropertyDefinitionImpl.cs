namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    using System;
    using System.Linq;
    using Metadata.Meta;
    using DataContract.Objects;
    using Interfaces;
    using Collections;
    using Implementations.Operations;
    using Common.Subscriptions;
    using Wrapper.FullMdm.Interfaces;
    using Internal;

    /// <summary>
    /// Определение свойства с целочисленным перечислением
    /// </summary>
    internal class EnumIntPropertyDefinitionImpl : EnumWithDescriptionPropertyDefinitionImpl, IEnumIntPropertyDefinitionImpl
    {
        #region Constructors

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="objectManager">Менеджер объектов API</param>
        /// <param name="fullMdmEnumIntPropertyDefinition">Определение свойства с целочисленным перечислением</param>
        internal EnumIntPropertyDefinitionImpl(ObjectManager objectManager, IEnumIntPropertyDefinition fullMdmEnumIntPropertyDefinition)
            : base(objectManager, Meta.EnumIntPropertyDefinition, fullMdmEnumIntPropertyDefinition)
        {
            // The typed reference is kept alongside the one handed to the base class, so the
            // handlers below can call the members specific to integer enumerations without
            // casting.
            EnumIntPropertyDefinition = fullMdmEnumIntPropertyDefinition;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Свойство с целочисленным перечислением
        /// </summary>
        public IEnumIntPropertyDefinition EnumIntPropertyDefinition { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Выполнить операцию
        /// </summary>
        /// <param name="operationImpl">Реализация операции</param>
        /// <param name="index">Индекс члена метамодели</param>
        /// <returns>Признак успешного выполнения операции</returns>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // The base class gets the index first. Any member it recognises is handled there, and
            // only the members specific to integer enumerations fall through to the checks below.
            // The first matching branch wins, so the order of the checks decides which handler
            // runs for an index.
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            // This overload takes the value untyped as object, while the branch further down reads
            // it as an int. The new item is returned to the client as API object data, not as
            // the raw item.
            if (Meta.EnumIntPropertyDefinition.AddItemByValueAndDescription.Match(index))
            {
                var value = operationImpl.GetParam<object>(0);
                var description = operationImpl.GetParam<string>(1);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumIntPropertyDefinition.AddItem(value, description)));
            }

            // The variant with a wide operation returns nothing to the client; its result is only
            // applied through the wide operation. Owner, contract and value may each be null. When
            // present, each is checked for validity before any of them is used.
            if (Meta.EnumIntPropertyDefinition.AssignEnumWithDescriptionPropertyValueByWideOperationAndOwnerAndContractAndValue.Match(index))
            {
                var wideOperation = operationImpl.GetParam<IWideOperation>(0);
                var ownerImpl = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(1);
                ownerImpl?.EnsureValidOrNull("owner");
                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(2);
                contractImpl?.EnsureValidOrNull("contract");
                var valueImpl = operationImpl.GetParamImpl<IEnumWithDescriptionItemImpl>(3);
                valueImpl?.EnsureValidOrNull("value");
                EnumIntPropertyDefinition.AssignEnumWithDescriptionPropertyValue(wideOperation, ownerImpl?.PropertyValueOwner, contractImpl?.Contract, valueImpl?.EnumWithDescriptionItem);
                return operationImpl.ReturnVoid();
            }

            // The client sends value data as ApiObjectData of any enumeration-with-description
            // kind, so the data is resolved against every concrete value type before the
            // assignment.
            if (Meta.EnumIntPropertyDefinition.AssignEnumWithDescriptionPropertyValueByOwnerAndContractAndData.Match(index))
            {
                var ownerImpl = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
                ownerImpl?.EnsureValidOrNull("owner");
                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
                contractImpl?.EnsureValidOrNull("contract");
                var dataData = operationImpl.GetParam<ApiObjectData>(2);
                var boolValueImpl = ObjectManager.GetObjectImpl<EnumBoolPropertyValueImpl>(dataData, true);
                var doubleValueImpl = ObjectManager.GetObjectImpl<EnumDoublePropertyValueImpl>(dataData, true);
                var intValueImpl = ObjectManager.GetObjectImpl<EnumIntPropertyValueImpl>(dataData, true);
                var stringValueImpl = ObjectManager.GetObjectImpl<EnumStringPropertyValueImpl>(dataData, true);
                var valueImpl = ObjectManager.GetObjectImpl<EnumWithDescriptionPropertyValueImpl>(dataData, true);
                // The ?? chain takes the first non-null match. The specific bool, double, int and
                // string value types are tried before the general description type, so the most
                // specific wrapper supplies the data. If nothing resolves, data is null and null
                // is passed on.
                var data = (IEnumWithDescriptionPropertyValueData)boolValueImpl?.EnumBoolPropertyValue ?? doubleValueImpl?.EnumDoublePropertyValue ?? intValueImpl?.EnumIntPropertyValue ?? stringValueImpl?.EnumStringPropertyValue ?? valueImpl?.EnumWithDescriptionPropertyValue;
                (data as IApiObject)?.EnsureValidOrNull(nameof(data));
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumIntPropertyDefinition.AssignEnumWithDescriptionPropertyValue(ownerImpl?.PropertyValueOwner, contractImpl?.Contract, data)));
            }

            // Unlike the general branch above, this one resolves the data only as an integer
            // enumeration value. Data of any other kind ends up as null.
            if (Meta.EnumIntPropertyDefinition.AssignEnumIntPropertyValueByOwnerAndContractAndData.Match(index))
            {
                var ownerImpl = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
                ownerImpl?.EnsureValidOrNull("owner");
                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
                contractImpl?.EnsureValidOrNull("contract");
                var dataData = operationImpl.GetParam<ApiObjectData>(2);
                var valueImpl = ObjectManager.GetObjectImpl<EnumIntPropertyValueImpl>(dataData, true);
                var data = valueImpl?.EnumIntPropertyValue;
                (data as IApiObject)?.EnsureValidOrNull(nameof(data));
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumIntPropertyDefinition.AssignEnumIntPropertyValue(ownerImpl?.PropertyValueOwner, contractImpl?.Contract, data)));
            }

            // This builds detached value data from a raw int and a description. It returns the
            // data without assigning it to any owner.
            if (Meta.EnumIntPropertyDefinition.CreateEnumIntPropertyValueDataByValueAndDescription.Match(index))
            {
                var value = operationImpl.GetParam<int>(0);
                var description = operationImpl.GetParam<string>(1);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumIntPropertyDefinition.CreateEnumIntPropertyValueData(value, description)));
            }

            if (Meta.EnumIntPropertyDefinition.RemoveItemByValue.Match(index))
            {
                var value = operationImpl.GetParam<int>(0);
                return operationImpl.ReturnResult(EnumIntPropertyDefinition.RemoveItem(value));
            }

            if (Meta.EnumIntPropertyDefinition.RemoveItemByValue.Match(index))
            {
                var value = operationImpl.GetParam<object>(0);
                return operationImpl.ReturnResult(EnumIntPropertyDefinition.RemoveItem(value));
            }

            if (Meta.EnumIntPropertyDefinition.AssignEnumWithDescriptionPropertyValueByOwnerAndContractAndValue.Match(index))
            {
                var ownerImpl = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
                ownerImpl?.EnsureValidOrNull("owner");
                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
                contractImpl?.EnsureValidOrNull("contract");
                var valueImpl = operationImpl.GetParamImpl<IEnumWithDescriptionItemImpl>(2);
                valueImpl?.EnsureValidOrNull("value");
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumIntPropertyDefinition.AssignEnumWithDescriptionPropertyValue(ownerImpl?.PropertyValueOwner, contractImpl?.Contract, valueImpl?.EnumWithDescriptionItem)));
            }

            // This overload takes the value as object, so the definition decides how a non-int
            // argument is compared.
            if (Meta.EnumIntPropertyDefinition.ContainsByValue.Match(index))
            {
                var value = operationImpl.GetParam<object>(0);
                return operationImpl.ReturnResult(EnumIntPropertyDefinition.Contains(value));
            }

            if (Meta.EnumIntPropertyDefinition.ContainsByValueAndDescription.Match(index))
            {
                var value = operationImpl.GetParam<object>(0);
                var description = operationImpl.GetParam<string>(1);
                return operationImpl.ReturnResult(EnumIntPropertyDefinition.Contains(value, description));
            }

            if (Meta.EnumIntPropertyDefinition.ContainsByValue.Match(index))
            {
                var value = operationImpl.GetParam<int>(0);
                return operationImpl.ReturnResult(EnumIntPropertyDefinition.Contains(value));
            }

            if (Meta.EnumIntPropertyDefinition.ContainsByValueAndDescription.Match(index))
            {
                var value = operationImpl.GetParam<int>(0);
                var description = operationImpl.GetParam<string>(1);
                return operationImpl.ReturnResult(EnumIntPropertyDefinition.Contains(value, description));
            }

            // The item is validated before use. A null item is passed through to the definition
            // unchanged.
            if (Meta.EnumIntPropertyDefinition.CreateEnumWithDescriptionPropertyValueDataByValue.Match(index))
            {
                var valueImpl = operationImpl.GetParamImpl<IEnumWithDescriptionItemImpl>(0);
                valueImpl?.EnsureValidOrNull("value");
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumIntPropertyDefinition.CreateEnumWithDescriptionPropertyValueData(valueImpl?.EnumWithDescriptionItem)));
            }

            if (Meta.EnumIntPropertyDefinition.AddItemByValueAndDescription.Match(index))
            {
                var value = operationImpl.GetParam<int>(0);
                var description = operationImpl.GetParam<string>(1);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumIntPropertyDefinition.AddItem(value, description)));
            }

            // Only a integer enumeration item is accepted here. The general description item is
            // handled by the separate assign branch above.
            if (Meta.EnumIntPropertyDefinition.AssignEnumIntPropertyValueByOwnerAndContractAndValue.Match(index))
            {
                var ownerImpl = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
                ownerImpl?.EnsureValidOrNull("owner");
                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
                contractImpl?.EnsureValidOrNull("contract");
                var valueImpl = operationImpl.GetParamImpl<EnumIntItemImpl>(2);
                valueImpl.EnsureValidOrNull(nameof(valueImpl));
                var value = valueImpl?.EnumIntItem;
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumIntPropertyDefinition.AssignEnumIntPropertyValue(ownerImpl?.PropertyValueOwner, contractImpl?.Contract, value)));
            }

            if (Meta.EnumIntPropertyDefinition.AssignEnumIntPropertyValueByWideOperationAndOwnerAndContractAndValue.Match(index))
            {
                var wideOperation = operationImpl.GetParam<IWideOperation>(0);
                var ownerImpl = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(1);
                ownerImpl?.EnsureValidOrNull("owner");
                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(2);
                contractImpl?.EnsureValidOrNull("contract");
                var valueImpl = operationImpl.GetParamImpl<EnumIntItemImpl>(3);
                valueImpl.EnsureValidOrNull(nameof(valueImpl));
                var value = valueImpl?.EnumIntItem;
                EnumIntPropertyDefinition.AssignEnumIntPropertyValue(wideOperation, ownerImpl?.PropertyValueOwner, contractImpl?.Contract, value);
                return operationImpl.ReturnVoid();
            }

            if (Meta.EnumIntPropertyDefinition.CreateEnumIntPropertyValueDataByValue.Match(index))
            {
                var valueImpl = operationImpl.GetParamImpl<EnumIntItemImpl>(0);
                valueImpl.EnsureValidOrNull(nameof(valueImpl));
                var value = valueImpl?.EnumIntItem;
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumIntPropertyDefinition.CreateEnumIntPropertyValueData(value)));
            }

            // False means no handler on this type or its base claimed the index, so the caller can
            // report the member as unsupported.
            return false;
        }

        /// <summary>
        /// Получить коллекцию значений члена
        /// </summary>
        /// <param name="operationImpl">Реализация асинхронной операции</param>
        /// <param name="index">Индекс члена метамодели</param>
        /// <param name="collectionId">Ссылка на коллекцию</param>
        /// <returns>Результат выполнения</returns>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            // The base class gets the first chance to serve the collection; only the Items member
            // is served here.
            if (base.GetMemberCollection(operationImpl, index, collectionId))
            {
                return true;
            }

            if (Meta.EnumIntPropertyDefinition.Items.Match(index))
            {
                // The item collection is wrapped under the collection identifier supplied by the
                // client, and the result reflects whether the wrapper is alive.
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, EnumIntPropertyDefinition.Items, collectionId).IsAlive();
            }

            return false;
        }

        /// <summary>
        /// Получить значение свойства
        /// </summary>
        /// <param name="index">Индекс свойства</param>
        /// <param name="value">Значение</param>
        /// <returns>Признак успешного получения свойства</returns>
        protected override bool GetValue(byte index, out object value)
        {
            // Definitions of this kind add no readable members of their own, so every read is left
            // to the base class.
            if (base.GetValue(index, out value))
            {
                return true;
            }

            return false;
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Установить значение свойства
        /// </summary>
        /// <param name="index">Член метамодели</param>
        /// <param name="value">Значение</param>
        /// <returns>Признак успешного изменения свойства</returns>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            // The name is matched through the shared changeable-name interface together with this
            // type's metadata, so the member index is resolved in the context of integer
            // enumeration definitions.
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.EnumIntPropertyDefinition, index))
            {
                var currentValue = ((IAbleToHaveChangeableName)EnumIntPropertyDefinition).Name;
                var newValue = (string)value;
                // When the new name equals the current one, nothing is written to the definition,
                // but the member still counts as handled. The value must be a string; a value of
                // any other type makes the cast throw.
                if (currentValue != newValue)
                {
                    ((IAbleToHaveChangeableName)EnumIntPropertyDefinition).Name = newValue;
                }

                // The handler reports true even when nothing changed, so an unchanged name is not
                // treated as an unsupported member.
                return true;
            }

            return false;
        }

        #endregion

        #region Protected Methods


        /// <summary>
        /// Обработать событие изменения свойства
        /// </summary>
        /// <param name="publisher">Издатель</param>
        /// <param name="propertyName">Имя свойства</param>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            // No property names specific to this type are mapped, so every change notification is
            // processed only by the base class.
            base.ProcessPropertyChangedEvent(publisher, propertyName);
        }

        #endregion
    }
}

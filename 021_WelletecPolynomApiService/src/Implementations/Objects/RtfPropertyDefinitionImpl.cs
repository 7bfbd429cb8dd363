using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    // Свойство объекта, предназначенное для хранения текстовой структурированной информации об объекте, задания ее состава и настройки
    // присвоения значений. Отображается в виде формы rtf-редактирования с кнопками управления состоянием отдельных символов и фрагментов текста.
    // Может содержать неформатированную и (или) формализованную текстовую информацию и таблицу в любом сочетании. Свойство может быть настроено
    // на автоматическое наполнение значениями конкретных атрибутов объекта.
    // Дополнительная информация:
    //   С объектами типа "Текстовое свойство" в Системе можно выполнять следующие основные действия пользователя:
    //   Переименовывать (или для типа "Наименование" изменять), Удалять; Редактировать состав; Настраивать расчет значения;
    //   Настраивать условие видимости свойства; Настраивать условие доступности свойства
    internal class RtfPropertyDefinitionImpl : PropertyDefinitionImpl, IRtfPropertyDefinitionImpl
    {
        // Конструктор из FullMdm-объекта
        internal RtfPropertyDefinitionImpl(ObjectManager objectManager, IRtfPropertyDefinition fullMdmRtfPropertyDefinition) : base(objectManager, Meta.RtfPropertyDefinition, fullMdmRtfPropertyDefinition)
        {
            // Typed reference used by all the assign and create operations below.
            RtfPropertyDefinition = fullMdmRtfPropertyDefinition;
        }

        // FullMdm-реализация
        public IRtfPropertyDefinition RtfPropertyDefinition { get; }

        // Выполняет асинхронную операцию.
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index)) return true;

            if (Meta.RtfPropertyDefinition.AssignRtfPropertyValueByOwnerAndContractAndValue.Match(index))
            {
                // Меняет значение указанного свойства
                var ownerImpl = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
                // Unlike the role checks, the conditional call skips validation entirely for a
                // null owner.
                ownerImpl?.EnsureValidOrNull("owner");

                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
                contractImpl?.EnsureValidOrNull("contract");

                // The raw string is handed to the definition unchanged; no format check happens
                // here.
                var value = operationImpl.GetParam<string>(2);

                // The value object the assignment returns is converted to transfer data so the
                // client receives it.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(RtfPropertyDefinition.AssignRtfPropertyValue(ownerImpl?.PropertyValueOwner, contractImpl?.Contract, value)));
            }

            if (Meta.RtfPropertyDefinition.AssignRtfPropertyValueByWideOperationAndOwnerAndContractAndValue.Match(index))
            {
                // Меняет значение указанного свойства
                var wideOperation = operationImpl.GetParam<IWideOperation>(0);

                var ownerImpl = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(1);
                ownerImpl?.EnsureValidOrNull("owner");

                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(2);
                contractImpl?.EnsureValidOrNull("contract");

                var value = operationImpl.GetParam<string>(3);

                // This overload returns nothing, so the client gets no value object back.
                RtfPropertyDefinition.AssignRtfPropertyValue(wideOperation, ownerImpl?.PropertyValueOwner, contractImpl?.Contract, value);
                return operationImpl.ReturnVoid();
            }

            if (Meta.RtfPropertyDefinition.AssignRtfPropertyValueByOwnerAndContractAndData.Match(index))
            {
                // Меняет значение указанного свойства
                var ownerImpl = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
                ownerImpl?.EnsureValidOrNull("owner");

                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
                contractImpl?.EnsureValidOrNull("contract");

                var data = operationImpl.GetParam<ApiObjectData>(2);
                // Passing true to GetObjectImpl allows the data to be missing; a null result
                // becomes a null value.
                IRtfPropertyValueData dataValue = ObjectManager.GetObjectImpl<RtfPropertyValueImpl>(data, true)?.RtfPropertyValue;
                // Validation runs only when the value is also an API object; plain data is passed
                // on unchecked.
                if (dataValue is IApiObject dataApiObject)
                    dataApiObject.EnsureValidOrNull(nameof(data));

                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(RtfPropertyDefinition.AssignRtfPropertyValue(ownerImpl?.PropertyValueOwner, contractImpl?.Contract, dataValue)));
            }

            if (Meta.RtfPropertyDefinition.CreateRtfPropertyValueDataByValue.Match(index))
            {
                // Создает и возвращает значение свойства "Текст"
                var value = operationImpl.GetParam<string>(0);
                // The new value data is returned to the client but is not assigned to any owner
                // here.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(RtfPropertyDefinition.CreateRtfPropertyValueData(value)));
            }

            return false;
        }

        // Устанавливает значение указанного свойства.
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value)) return true;

            // Only the name setter is handled at this level; reading is left to the base class.
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.RtfPropertyDefinition, index))
            {
                var currentValue = RtfPropertyDefinition.Name;
                var newValue = (string)value;
                if (currentValue != newValue)
                {
                    RtfPropertyDefinition.Name = newValue;
                }
                return true;
            }

            return false;
        }
    }
}

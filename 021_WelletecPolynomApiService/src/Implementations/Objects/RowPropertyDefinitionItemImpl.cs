/*
 * Wraps a FullMdm row-property item as an API object and dispatches operations, property reads,
 * property writes and change notifications by a metadata index byte. Each override gives the base
 * class the first chance at the index and falls through to this type's own members only when the
 * base returns false. An index that nothing here matches returns false so the caller can keep
 * looking. Position and Id can be read, only Position can be written, and Delete removes the
 * wrapped item.
 */
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    // Сущность табличного свойства объекта, не имеющая наименования. Вспомогательная сущность, не имеющая самостоятельной семантической нагрузки.
    // Предназначена для формирования состава табличного свойства объекта.
    // Дополнительная информация:
    //   С объектами типа "Характеристика табличного свойства" в Системе можно выполнять следующие основные действия пользователя:
    //   Удалять
    internal abstract class RowPropertyDefinitionItemImpl : ModelObjectImpl, IRowPropertyDefinitionItemImpl
    {
        // Конструктор из FullMdm-объекта
        internal RowPropertyDefinitionItemImpl(ObjectManager objectManager, ApiObjectMeta apiObjectMeta, IRowPropertyDefinitionItem fullMdmRowPropertyDefinitionItem)
            : base(objectManager, apiObjectMeta, fullMdmRowPropertyDefinitionItem, true)
        {
            RowPropertyDefinitionItem = fullMdmRowPropertyDefinitionItem;
        }

        // FullMdm-реализация
        public IRowPropertyDefinitionItem RowPropertyDefinitionItem { get; }

        // Дополнительные FullMdm-реализации для поддержки полиморфизма
        public IAbleToHaveId AbleToHaveId { get { return RowPropertyDefinitionItem; } }
        /// <summary>
        /// Returns the same wrapped reference as AbleToHaveId, only typed as a different interface.
        /// </summary>
        public IDeleteableApiObject DeleteableApiObject { get { return RowPropertyDefinitionItem; } }

        // Выполняет асинхронную операцию.
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // Because the base is checked first, the base handles any index that both it and this
            // class would match.
            if (base.ExecuteOperation(operationImpl, index)) return true;

            // Delete is matched through the shared deletable-interface meta. The result is
            // whatever ReturnVoid gives back.
            if (Meta.IntfDeleteableApiObject.Delete.Match(index))
            {
                // Удаляет данный объект Системы
                RowPropertyDefinitionItem.Delete();
                return operationImpl.ReturnVoid();
            }

            return false;
        }

        // Получает значение указанного свойства.
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value)) return true;

            if (Meta.RowPropertyDefinitionItem.Position.Match(index))
            {
                value = RowPropertyDefinitionItem.Position;
                return true;
            }

            // Id comes from an interface, so the match names this class's meta. Position above is
            // the class's own member and is matched directly.
            if (Meta.IntfAbleToHaveId.Id.Match(Meta.RowPropertyDefinitionItem, index))
            {
                value = RowPropertyDefinitionItem.Id;
                return true;
            }

            return false;
        }

        // Устанавливает значение указанного свойства.
        protected override bool SetValue(byte index, object value)
        {
            // There is no Id branch below, so writing Id returns false unless the base accepts it.
            if (base.SetValue(index, value)) return true;

            if (Meta.RowPropertyDefinitionItem.Position.Match(index))
            {
                int currentValue = RowPropertyDefinitionItem.Position;
                // Unboxing cast: a value that is not a boxed int throws InvalidCastException.
                var newValue = (int)value;
                // The wrapped item is written only when the value differs. For example, current 3
                // and new 3 leaves it untouched. Either way true is returned.
                if (currentValue != newValue)
                {
                    RowPropertyDefinitionItem.Position = newValue;
                }
                return true;
            }

            return false;
        }

        // Обрабатывает событие об изменении свойства, публикует соответствующие события изменения свойств API-объектов.
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Only the names Position and Id add an event here. Any other name gets just what the
            // base queued.
            if (propertyName == nameof(IRowPropertyDefinitionItem.Position))
                EnqueuePropertyEvent(Meta.RowPropertyDefinitionItem.Position);
            else if (propertyName == nameof(IAbleToHaveId.Id))
                EnqueuePropertyEvent(Meta.RowPropertyDefinitionItem, Meta.IntfAbleToHaveId.Id);
        }
    }
}

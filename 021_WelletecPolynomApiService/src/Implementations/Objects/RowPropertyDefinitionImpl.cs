using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    // Табличное свойство. Определение свойства объекта, которое позволяет хранить и обрабатывать информацию об объекте в табличной форме,
    // предоставляя возможности настройки его отображения, конфигурирования состава, объединения в группы, присвоения прав доступа и
    // оказания влияния на выполнение контрольно-ограничительных функций Системы.
    // Дополнительная информация:
    //   С объектами типа "Табличное свойство" в Системе можно выполнять следующие основные действия пользователя:
    //   Переименовывать, Удалять, Редактировать состав; Настраивать расчет значения; Настраивать условие видимости свойства; Настраивать условие доступности свойства
    internal abstract class RowPropertyDefinitionImpl : PropertyDefinitionImpl, IRowPropertyDefinitionImpl
    {
        // Конструктор из FullMdm-объекта
        internal RowPropertyDefinitionImpl(ObjectManager objectManager, ApiObjectMeta apiObjectMeta, IRowPropertyDefinition fullMdmRowPropertyDefinition) : base(objectManager, apiObjectMeta, fullMdmRowPropertyDefinition)
        {
            // Kept as the typed interface so derived classes and the Items collection can use it
            // without casting.
            RowPropertyDefinition = fullMdmRowPropertyDefinition;
        }

        // FullMdm-реализация
        public IRowPropertyDefinition RowPropertyDefinition { get; }

        // Выполняет асинхронную операцию.
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // No operations of its own yet; only the base class and derived classes dispatch
            // operations.
            if (base.ExecuteOperation(operationImpl, index)) return true;

            return false;
        }

        // Предоставляет коллекцию дочерних объектов интерфейса IApiObject.
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId)) return true;

            // The items collection is exposed here so every concrete row property definition lists
            // its items the same way.
            if (Meta.RowPropertyDefinition.Items.Match(index))
            {
                // Возвращает список характеристик табличного свойства
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, RowPropertyDefinition.Items, collectionId).IsAlive();
            }

            return false;
        }

        // Получает значение указанного свойства.
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value)) return true;

            // Reading the name is left to the base class; only writing it is handled at this
            // level.
            return false;
        }

        // Устанавливает значение указанного свойства.
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value)) return true;

            // The cast to ClassMeta picks the overload that resolves the interface's name index
            // for this class.
            if (Meta.IntfAbleToHaveChangeableName.Name.Match((ClassMeta)Meta.RowPropertyDefinition, index))
            {
                var currentValue = RowPropertyDefinition.Name;
                // A non-string value throws on the cast; null is passed on as a name.
                var newValue = (string)value;
                if (currentValue != newValue)
                {
                    RowPropertyDefinition.Name = newValue;
                }
                return true;
            }

            return false;
        }

        // Обрабатывает событие об изменении свойства, публикует соответствующие события изменения свойств API-объектов.
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            // No name change event is queued here, unlike the role, so notification relies on the
            // base class.
            base.ProcessPropertyChangedEvent(publisher, propertyName);
        }
    }
}

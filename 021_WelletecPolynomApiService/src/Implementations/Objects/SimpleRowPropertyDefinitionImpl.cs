using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// Abstract base for list-type property definitions whose items are plain strings; concrete
    /// subclasses supply the metadata type.
    /// </summary>
    internal abstract class SimpleRowPropertyDefinitionImpl : RowPropertyDefinitionImpl, ISimpleRowPropertyDefinitionImpl
    {
        // Создание экземпляра класса и инициализация оболочки полномодельного объекта
        internal SimpleRowPropertyDefinitionImpl(ObjectManager objectManager, ApiObjectMeta apiObjectMeta, ISimpleRowPropertyDefinition fullMdmSimpleRowPropertyDefinition)
            : base(objectManager, apiObjectMeta, fullMdmSimpleRowPropertyDefinition)
        {
            SimpleRowPropertyDefinition = fullMdmSimpleRowPropertyDefinition;
        }

        /// <summary>
        /// Оболочка полномодельного объекта
        /// </summary>
        public ISimpleRowPropertyDefinition SimpleRowPropertyDefinition { get; }

        #region Implementation IImplementation

        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            // Contains, AddItem and RemoveItem all take the item as a string in parameter 0;
            // duplicates and missing items are whatever the wrapped definition does with them.
            if (Meta.SimpleRowPropertyDefinition.ContainsByItem.Match(index))
            {
                string item = operationImpl.GetParam<string>(0);

                return operationImpl.ReturnResult(SimpleRowPropertyDefinition.Contains(item));
            }

            if (Meta.SimpleRowPropertyDefinition.AddItemByItem.Match(index))
            {
                string item = operationImpl.GetParam<string>(0);

                // AddItem returns the new item object, which is sent back as an API reference;
                // RemoveItem returns its own result directly.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(SimpleRowPropertyDefinition.AddItem(item)));
            }

            if (Meta.SimpleRowPropertyDefinition.RemoveItemByItem.Match(index))
            {
                string item = operationImpl.GetParam<string>(0);

                return operationImpl.ReturnResult(SimpleRowPropertyDefinition.RemoveItem(item));
            }

            return false;
        }

        /// <summary>
        /// Возвращает коллекцию по соответствующему индексу
        /// </summary>
        /// <param name="operationImpl">Операция, запросившая коллекцию</param>
        /// <param name="index">Индекс, соответствует внутреннему идентификатору поля.<br>Заполнено ObjectManager</br></param>
        /// <param name="collectionId">Уникальный идентификатор содержащий тип содержащего объекта, его идентификатор, тип элемента коллекции и тип загружаемых данных.<br>Может быть не заполнен, тогда данные будут браться в виде ссылок.</br></param>
        /// <returns>true обработчик обработал запрос о получение списка по индексу.</returns>  
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
                return true;

            // Builds a collection view over the wrapped items; IsAlive decides whether the request
            // counts as handled.
            if (Meta.SimpleRowPropertyDefinition.Items.Match(index))
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, SimpleRowPropertyDefinition.Items, collectionId).IsAlive();

            return false;
        }

        // Метод получения значения свойства объекта
        // в случае когда свойство не определено, возвращает false, value = определения типа свойства по умолчанию.
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            return false;
        }

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            // Реализация IAbleToHaveChangeableName
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.SimpleRowPropertyDefinition, index))
            {
                string v = (string)value;
                // Assigning only on change avoids a redundant setter call and the notification it
                // may raise.
                if (SimpleRowPropertyDefinition.Name != v)
                    SimpleRowPropertyDefinition.Name = v;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Сигнал об изменении свойства в оболочке полномодельного объекта.
        /// </summary>
        /// <param name="publisher">Базовый интерфейс издателей соответствий интерфейсам подписки, отписки (<see cref="ISubscriber{TPublisher}"/>)</param>
        /// <param name="propertyName">Имя свойства, которое изменилось (PascalCase).</param>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);
        }

        #endregion
    }
}

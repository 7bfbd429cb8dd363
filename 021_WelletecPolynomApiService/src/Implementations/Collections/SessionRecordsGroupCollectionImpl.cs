namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    using Welletec.Polynom.Api.DataContract.Objects;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using WrapperTypes = Welletec.Polynom.Wrapper.Common;
    /// <summary>
    /// Класс, реализующий коллекцию группы записи учета за один сеанс.
    /// </summary>
    internal class SessionRecordsGroupCollectionImpl : CollectionImpl
    {

        /// <summary>
        /// Конструктор коллекции группы записи учета за один сеанс.
        /// </summary>
        /// <param name="objectManager">Менеджер объектов.</param>
        /// <param name="registry">Модель, контейнер коллекций.</param>
        /// <param name="ownerImpl">Владелец коллекции.</param>
        /// <param name="collection">ObjectModelCollection.</param>
        /// <param name="collectionIdentifier">Идентификатор коллекции.</param>
        public SessionRecordsGroupCollectionImpl(
            ObjectManager objectManager,
            IModelRegistry registry,
            IObjectImpl ownerImpl,
            IModelCollection<ITimedRecordsGroup> collection,
            ApiObjectIdentifier collectionIdentifier) : base(objectManager, registry, ownerImpl, collection, collectionIdentifier)
        {
        }
    }
}

namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    using Welletec.Polynom.Api.DataContract.Objects;
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
    using WrapperTypes = Welletec.Polynom.Wrapper.Common;
    /// <summary>
    /// Класс, реализующий коллекцию прав на экземпляр структуры.
    /// </summary>
    internal class StructureRightCollectionImpl : CollectionImpl
    {

        /// <summary>
        /// Конструктор коллекции прав на экземпляр структуры.
        /// </summary>
        /// <param name="objectManager">Менеджер объектов.</param>
        /// <param name="registry">Модель, контейнер коллекций.</param>
        /// <param name="ownerImpl">Владелец коллекции.</param>
        /// <param name="collection">ObjectModelCollection.</param>
        /// <param name="collectionIdentifier">Идентификатор коллекции.</param>
        public StructureRightCollectionImpl(
            ObjectManager objectManager,
            IModelRegistry registry,
            IObjectImpl ownerImpl,
            IModelCollection<IStructureRight> collection,
            ApiObjectIdentifier collectionIdentifier) : base(objectManager, registry, ownerImpl, collection, collectionIdentifier)
        {
        }
    }
}

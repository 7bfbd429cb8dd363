namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    using Welletec.Polynom.Api.DataContract.Objects;
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
    using WrapperTypes = Welletec.Polynom.Wrapper.Common;
    /// <summary>
    /// Класс, реализующий коллекцию прав на концепцию структуры.
    /// </summary>
    internal class StructureConceptRightCollectionImpl : CollectionImpl
    {

        /// <summary>
        /// Конструктор коллекции прав на концепцию структуры.
        /// </summary>
        /// <param name="objectManager">Менеджер объектов.</param>
        /// <param name="registry">Модель, контейнер коллекций.</param>
        /// <param name="ownerImpl">Владелец коллекции.</param>
        /// <param name="collection">ObjectModelCollection.</param>
        /// <param name="collectionIdentifier">Идентификатор коллекции.</param>
        public StructureConceptRightCollectionImpl(
            ObjectManager objectManager,
            IModelRegistry registry,
            IObjectImpl ownerImpl,
            IModelCollection<IStructureConceptRight> collection,
            ApiObjectIdentifier collectionIdentifier) : base(objectManager, registry, ownerImpl, collection, collectionIdentifier)
        {
        }
    }
}

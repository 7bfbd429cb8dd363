namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    using Welletec.Polynom.Api.DataContract.Objects;
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists;
    using WrapperTypes = Welletec.Polynom.Wrapper.Common;
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Api.Events;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
    /// <summary>
    /// Класс реализующий работу коллекции владельцев пространства групп.
    /// </summary>
    internal class RestrictedListGroupPropertyOwnerCollectionImpl : CollectionImpl
    {

        /// <summary>
        /// Конструктор коллекции владельцев пространства групп.
        /// </summary>
        /// <param name="objectManager">Менеджер объектов.</param>
        /// <param name="registry">Модель, контейнер коллекций.</param>
        /// <param name="ownerImpl">Владелец коллекции.</param>
        /// <param name="collection">ObjectModelCollection.</param>
        /// <param name="collectionIdentifier">Идентификатор коллекции.</param>
        public RestrictedListGroupPropertyOwnerCollectionImpl(
           ObjectManager objectManager,
            IModelRegistry registry,
            IObjectImpl ownerImpl,
            IModelCollection<IRestrictedListGroupPropertyOwnerItem> collection,
            ApiObjectIdentifier collectionIdentifier) : base(objectManager, registry, ownerImpl, collection, collectionIdentifier)
        {

        }
    }
}

namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    using Welletec.Polynom.Api.DataContract.Objects;
    using Welletec.Polynom.Api.Events;
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Security.Extensions.Model;
    using WrapperTypes = Welletec.Polynom.Wrapper.Common;
    /// <summary>
    /// Класс реализации работы коллекции элементов безопасности.
    /// </summary>
    internal class SecurityElementCollectionImpl : CollectionImpl
    {

        /// <summary>
        /// Конструктор коллекции элементов безопасности.
        /// </summary>
        /// <param name="objectManager">Менеджер объектов.</param>
        /// <param name="registry">Модель, контейнер коллекций.</param>
        /// <param name="ownerImpl">Владелец коллекции.</param>
        /// <param name="collection">ObjectModelCollection.</param>
        /// <param name="collectionIdentifier">Идентификатор коллекции.</param>
        public SecurityElementCollectionImpl(
            ObjectManager objectManager,
            IModelRegistry registry,
            IObjectImpl ownerImpl,
            IModelCollection<ISecurityElement> collection,
            ApiObjectIdentifier collectionIdentifier) : base(objectManager, registry, ownerImpl, collection, collectionIdentifier)
        {
        }
    }
}

using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Events;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using WrapperTypes = Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    /// <summary>
    /// Класс, реализующий коллекцию ролей.
    /// </summary>
    internal class RoleCollectionImpl : CollectionImpl
    {
        /// <summary>
        /// Конструктор коллекции ролей.
        /// </summary>
        /// <param name="objectManager">Менеджер объектов.</param>
        /// <param name="registry">Модель, контейнер коллекций.</param>
        /// <param name="ownerImpl">Владелец коллекции.</param>
        /// <param name="publisher">Публикатор</param>
        /// <param name="collectionIdentifier">Идентификатор коллекции.</param>
        public RoleCollectionImpl(
            ObjectManager objectManager,
            IModelRegistry registry,
            IObjectImpl ownerImpl,
            IPublisher publisher,
            ApiObjectIdentifier collectionIdentifier) : base(objectManager, registry, ownerImpl, publisher, collectionIdentifier)
        {

        }
    }
}

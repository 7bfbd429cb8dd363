using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Conditions;

using WrapperTypes = Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    /// <summary>
    /// Класс, реализующий коллекцию хранимых условий.
    /// </summary>
    internal class StoredConditionCollectionImpl : CollectionImpl
    {
        /// <summary>
        /// Конструктор коллекции хранимых условий.
        /// </summary>
        /// <param name="objectManager">Менеджер объектов.</param>
        /// <param name="registry">Модель, контейнер коллекций.</param>
        /// <param name="ownerImpl">Владелец коллекции.</param>
        /// <param name="collection">ObjectModelCollection.</param>
        /// <param name="collectionId">Идентификатор коллекции.</param>
        public StoredConditionCollectionImpl(
            ObjectManager objectManager,
            IModelRegistry registry,
            IObjectImpl ownerImpl,
            IModelCollection<IStoredConditionFromSecurity> collection,
            ApiObjectIdentifier collectionId) : base(objectManager, registry, ownerImpl, collection, collectionId)
        {
        }

    }
}

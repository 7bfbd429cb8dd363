namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists;
    using WrapperTypes = Welletec.Polynom.Wrapper.Common;
    using ApiCommon = Welletec.Polynom.Api.DataContract.Objects;
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Api.Events;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
    using Welletec.Polynom.Engine.Common;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
    using System.Collections.Immutable;
    /// <summary>
    /// Класс, реализующий коллекцию списков ограничений.    
    /// </summary>
    internal class RestrictedListCollectionImpl : CollectionImpl
    {

        /// <summary>
        /// Конструктор коллекции списков ограничений.
        /// </summary>
        /// <param name="objectManager">Менеджер объектов.</param>
        /// <param name="registry">Модель, контейнер коллекций.</param>
        /// <param name="ownerImpl">Владелец коллекции.</param>
        /// <param name="collection">ObjectModelCollection.</param>
        /// <param name="collectionIdentifier">Идентификатор коллекции.</param>
        public RestrictedListCollectionImpl(
            ObjectManager objectManager,
            IModelRegistry registry,
            IObjectImpl ownerImpl,
            IModelCollection<IRestrictedList> collection,
            ApiObjectIdentifier collectionIdentifier) : base(objectManager, registry, ownerImpl, collection, collectionIdentifier)
        {

        }
    }
}

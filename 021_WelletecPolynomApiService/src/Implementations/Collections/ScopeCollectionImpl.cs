namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Welletec.Polynom.Api.DataContract.Objects;
    using Welletec.Polynom.Api.Events;
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Engine.Common;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
    /// <summary>
    /// Класс, реализующий коллекцию дочерних объектов из контейнера.
    /// </summary>
    internal class ScopeCollectionImpl<T> : CollectionImpl where T : class, IPropertyOwner
    {

        /// <summary>
        /// Конструктор коллекции дочерних объектов из контейнера.
        /// </summary>
        /// <param name="objectManager">Менеджер объектов.</param>
        /// <param name="registry">Модель, контейнер коллекций.</param>
        /// <param name="ownerImpl">Владелец коллекции.</param>
        /// <param name="items">ObjectModelCollection.</param>
        /// <param name="collectionIdentifier">Идентификатор коллекции.</param>
        public ScopeCollectionImpl(
            ObjectManager objectManager,
            IModelRegistry registry,
            IObjectImpl ownerImpl,
            IEnumerable<T> items,
            ApiObjectIdentifier collectionIdentifier) : base(objectManager, registry, ownerImpl, items.Select(e => (objectManager.FullMdmFactory.Create(e))), collectionIdentifier)
        {

        }
    }
}

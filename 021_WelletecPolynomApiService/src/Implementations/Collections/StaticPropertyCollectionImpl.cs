namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    using System.Collections.Generic;
    using Welletec.Polynom.Api.DataContract.Objects;
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
    using WrapperTypes = Welletec.Polynom.Wrapper.Common;
    /// <summary>
    /// Класс, реализующий коллекцию свойств объекта. Сравнивает свойства по ссылке, а не по значению;
    /// </summary>
    internal class StaticPropertyCollectionImpl : CollectionImpl
    {
        /// <summary>
        /// Конструктор коллекции свойств.
        /// </summary>
        /// <param name="objectManager">Менеджер объектов.</param>
        /// <param name="registry">Модель, контейнер коллекций.</param>
        /// <param name="ownerImpl">Владелец коллекции.</param>
        /// <param name="properties">Свойства.</param>
        /// <param name="collectionIdentifier">Идентификатор коллекции.</param>
        public StaticPropertyCollectionImpl(
            ObjectManager objectManager,
            IModelRegistry registry,
            IObjectImpl ownerImpl,
            IReadOnlyList<IProperty> properties,
            ApiObjectIdentifier collectionIdentifier) :
            base(objectManager, registry, ownerImpl, properties, collectionIdentifier)
        {
        }
    }
}

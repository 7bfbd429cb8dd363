namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    using Welletec.Polynom.Api.DataContract.Objects;
    using Welletec.Polynom.Api.Events;
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Engine.Common;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
    using WrapperTypes = Welletec.Polynom.Wrapper.Common;
    /// <summary>
    /// Класс, реализующий коллекцию определений свойств.
    /// </summary>
    internal class PropertyDefinitionCollectionImpl : CollectionImpl
    {

        /// <summary>
        /// Конструктор коллекции определений свойств.
        /// </summary>
        /// <param name="objectManager">Менеджер объектов.</param>
        /// <param name="registry">Модель, контейнер коллекций.</param>
        /// <param name="ownerImpl">Владелец коллекции.</param>
        /// <param name="collection">ObjectModelCollection.</param>
        /// <param name="collectionIdentifier">Идентификатор коллекции.</param>
        public PropertyDefinitionCollectionImpl(
            ObjectManager objectManager,
            IModelRegistry registry,
            IObjectImpl ownerImpl,
            IModelCollection<IPropertyDefinition> collection,
            ApiObjectIdentifier collectionIdentifier) : base(objectManager, registry, ownerImpl, collection, collectionIdentifier)
        {

        }
    }
}

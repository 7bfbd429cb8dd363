using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using WrapperTypes = Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    /// <summary>
    /// Клас, реализующий коллекцию значений ячеек таблицы.
    /// </summary>
    internal class TableCellValueCollectionImpl : CollectionImpl
    {
        /// <summary>
        /// Конструктор коллекции значений ячеек таблицы.
        /// </summary>
        /// <param name="objectManager">Менеджер объектов.</param>
        /// <param name="registry">Модель, контейнер коллекций.</param>
        /// <param name="ownerImpl">Владелец коллекции.</param>
        /// <param name="collection">ObjectModelCollection.</param>
        /// <param name="collectionIdentifier">Идентификатор коллекции.</param>
        public TableCellValueCollectionImpl(
            ObjectManager objectManager,
            IModelRegistry registry,
            IObjectImpl ownerImpl,
            IModelCollection<ITableCellValue> collection,
            ApiObjectIdentifier collectionIdentifier) : base(objectManager, registry, ownerImpl, collection, collectionIdentifier)
        {
        }
    }
}

using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Events;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Collections
{
    /// <summary>
    /// Класс реализующий работу коллекции ячеек таблицы.
    /// </summary>
    internal class TableCellCollectionImpl : CollectionImpl
    {
        /// <summary>
        /// Конструктор коллекции ячеек таблицы.
        /// </summary>
        /// <param name="objectManager">Менеджер объектов.</param>
        /// <param name="registry">Модель, контейнер коллекций.</param>
        /// <param name="ownerImpl">Владелец коллекции.</param>
        /// <param name="collection">ObjectModelCollection.</param>
        /// <param name="collectionIdentifier">Идентификатор коллекции.</param>
        public TableCellCollectionImpl(
            ObjectManager objectManager,
            IModelRegistry registry,
            IObjectImpl ownerImpl,
            object collection,
            ApiObjectIdentifier collectionIdentifier) : base(objectManager, registry, ownerImpl, collection, collectionIdentifier)
        {
        }



        /// <summary>
        /// Устанавливает ячейки таблицы.
        /// </summary>
        /// <param name="cells">Ячейки таблицы.</param>
        public void SetCells(IModelCollection<ITableCell> cells)
        {
            // The whole cell set is replaced in a single call instead of being edited cell by
            // cell. Callers pass the complete current collection of cells, because whatever the
            // new collection leaves out is no longer part of this table collection.
            SetCollection(cells);
        }
    }
}

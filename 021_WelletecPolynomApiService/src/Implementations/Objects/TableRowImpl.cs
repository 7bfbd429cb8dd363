/*
 * Exposes a single table row to API clients, answering its Owner member and its Cells collection
 * by metadata byte index. Cells are served by GetColumnCollectionImpl, which reuses a
 * TableCellCollectionImpl already registered under the requested identifier. Otherwise it builds a
 * new one over the row's cells and records its identifier for CellsId. Owner changes reported by
 * the wrapped row are queued as metadata property events.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class TableRowImpl : ModelObjectImpl, ITableRowImpl
    {
        internal TableRowImpl(ObjectManager objectManager, ITableRow fullMdmTableRow)
            : base(objectManager, Meta.TableRow, fullMdmTableRow, true)
        {
            TableRow = fullMdmTableRow;
        }
        public ITableRow TableRow { get; }
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId)) return true;
            // Cells use a dedicated TableCellCollectionImpl, which is looked up before it is
            // created, instead of building a new CollectionImpl every time.
            if (Meta.TableRow.Cells.Match(index))
                return GetColumnCollectionImpl(collectionId).IsAlive();
            return false;
        }
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value)) return true;
            if (Meta.TableRow.Owner.Match(index))
            {
                value = ObjectManager.GetApiObjectData(TableRow.Owner);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The row has no settable members of its own, so only indexes that the base accepts return
        /// true.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value)) return true;
            return false;
        }
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);
            switch (propertyName)
            {
                case "Owner":
                    EnqueuePropertyEvent(Meta.TableRow.Owner);
                    break;
            }
        }
        /// <summary>
        /// Holds the identifier of the cell collection this row last created. It stays default
        /// until GetColumnCollectionImpl creates one and is not updated when an existing collection
        /// is reused.
        /// </summary>
        private ApiObjectIdentifier _cellsId;
        public ApiObjectIdentifier CellsId => _cellsId;
        /// <summary>
        /// Looks up an existing implementation by collectionId first and returns it without
        /// touching _cellsId. Only a newly built collection sets _cellsId.
        /// </summary>
        public TableCellCollectionImpl GetColumnCollectionImpl(ApiObjectIdentifier collectionId)
        {
            var impl = ObjectManager.GetObjectImpl<TableCellCollectionImpl>(collectionId);
            if (impl != null) return impl;
            var tableCellCollectionImpl = new TableCellCollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, TableRow.Cells, collectionId);
            _cellsId = tableCellCollectionImpl.Identifier;
            return tableCellCollectionImpl;
        }
    }
}

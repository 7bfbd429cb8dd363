/*
 * Exposes a wrapped ITableCell through the API's index-based member model. Reads of its property
 * value and column are answered as ApiObjectData, and wrapper property-change notifications for
 * those two members become queued API property events. Each override defers to the base class
 * first and returns false for indexes it does not know.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class TableCellImpl : ModelObjectImpl, ITableCellImpl
    {
        internal TableCellImpl(ObjectManager objectManager, ITableCell fullMdmTableCell) : base(objectManager, Meta.TableCell, fullMdmTableCell, true)
        {
            TableCell = fullMdmTableCell;
        }

        public ITableCell TableCell { get; }

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            // Base handling runs first, so these checks only see indexes the base rejected.
            if (Meta.TableCell.PropertyValue.Match(index))
            {
                value = ObjectManager.GetApiObjectData(TableCell.PropertyValue);
                return true;
            }
            if (Meta.TableCell.Column.Match(index))
            {
                value = ObjectManager.GetApiObjectData(TableCell.Column);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Both members are read-only here, so a write is accepted only when the base class handles
        /// the index.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            return false;
        }

        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Property names outside this switch produce no extra event, since the base call above
            // has already run.
            switch (propertyName)
            {
                case nameof(TableCell.PropertyValue):
                    EnqueuePropertyEvent(Meta.TableCell.PropertyValue);
                    return;
                case nameof(TableCell.Column):
                    EnqueuePropertyEvent(Meta.TableCell.Column);
                    return;
            }
        }
    }
}

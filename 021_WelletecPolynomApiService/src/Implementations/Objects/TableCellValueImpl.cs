/*
 * Exposes a wrapped ITableCellValue through the API's index-based member model. Its property
 * definition and property value are read as ApiObjectData, writes fall through to the base class
 * only, and wrapper change notifications for those two members become queued API property events.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class TableCellValueImpl : ModelObjectImpl, ITableCellValueImpl
    {
        internal TableCellValueImpl(ObjectManager objectManager, ITableCellValue fullMdmTableCellValue) : base(objectManager, Meta.TableCellValue, fullMdmTableCellValue, true)
        {
            TableCellValue = fullMdmTableCellValue;
        }

        public ITableCellValue TableCellValue { get; }

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            // Both members are wrapper objects, so each is converted through
            // ObjectManager.GetApiObjectData rather than returned directly.
            if (Meta.TableCellValue.PropertyDefinition.Match(index))
            {
                value = ObjectManager.GetApiObjectData(TableCellValue.PropertyDefinition);
                return true;
            }
            if (Meta.TableCellValue.PropertyValue.Match(index))
            {
                value = ObjectManager.GetApiObjectData(TableCellValue.PropertyValue);
                return true;
            }

            return false;
        }

        protected override bool SetValue(byte index, object value)
        {
            // Neither member can be written here; a false result tells the caller the index was
            // not handled.
            if (base.SetValue(index, value))
                return true;

            return false;
        }

        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Each case converts a wrapper property name, taken with nameof so it tracks the
            // interface member, into the matching metadata event; unknown names are ignored.
            switch (propertyName)
            {
                case nameof(TableCellValue.PropertyDefinition):
                    EnqueuePropertyEvent(Meta.TableCellValue.PropertyDefinition);
                    return;
                case nameof(TableCellValue.PropertyValue):
                    EnqueuePropertyEvent(Meta.TableCellValue.PropertyValue);
                    return;
            }
        }
    }
}

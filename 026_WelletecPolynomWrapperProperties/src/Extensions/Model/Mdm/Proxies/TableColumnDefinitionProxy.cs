/*
 * Remembers a table column's position so a replacement column can take the same width and slot.
 */
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Mdm.Proxies
{
    public class TableColumnDefinitionProxy
    {
        private readonly int _position;

        public ITableColumnDefinition Source { get; }

        public TableColumnDefinitionProxy(ITableColumnDefinition source)
        {
            Source = source;
            // The position is read at construction, before the replacement column is added to the
            // same table settings.
            _position = Source.StructureItemTableSettings.GetTableColumnDefinitionPosition(Source);
        }

        public void AssignTo(ITableColumnDefinition tableColumnDefinition)
        {
            tableColumnDefinition.Width = Source.Width;
            Source.StructureItemTableSettings.MoveTableColumnDefinition(tableColumnDefinition, _position);
        }
    }
}

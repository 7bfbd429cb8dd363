/*
 * Holds the property value and measure unit at one row and column intersection, with an identity
 * taken from the registry's id generator. SetPropValue always stores the new pair. When it is
 * given an event and either part differs by reference, it appends the cell to the event's
 * ChangedCells, creating the list if there is none, and returns true. CellValue wraps the stored
 * pair and the column's definition.
 */
using System.Collections.Generic;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
    public class TableCell : ITableCell
    {
        public TableCell(ITable table, ITableRow row, ITableColumn column, IPropertiesModelRegistry registry)
        {
            _registry = registry;
            Table = table;

            var identifier = registry.CommonModelRegistry.ObjectIdGenerator.GenerateObjectId(nameof(TableCell));
            TypeId = identifier.TypeId;
            ObjectId = identifier.Id;

            Row = row;
            Column = column;
        }

        private readonly IPropertiesModelRegistry _registry;
        public ITable Table { get; }
        public ITableRow Row { get; }
        public ITableColumn Column { get; }
        public IPropertyValue PropertyValue { get; private set; }
        public IMeasureUnit MeasureUnit { get; private set; }
        /// <summary>
        /// A new TableCellValue is built on every read, so two reads never return the same
        /// instance.
        /// </summary>
        public ITableCellValue CellValue => new TableCellValue(PropertyValue, Column.Definition, MeasureUnit, _registry);
        
        
        public int ObjectId { get; }
        public short TypeId { get; }

        /// <summary>
        /// With a null event the values are stored silently and the method returns false, even if
        /// they changed.
        /// </summary>
        public bool SetPropValue(IPropertyValue propertyValue, IMeasureUnit measureUnit, TableEvent tableEvent)
        {
            var changed = false;
            if (tableEvent is not null)
            {
                // The comparison is by reference, so a distinct but equal value or unit still
                // counts as a change.
                if (!ReferenceEquals(PropertyValue, propertyValue) || !ReferenceEquals(MeasureUnit, measureUnit))
                {
                    var changedCells = tableEvent.ChangedCells;
                    if (changedCells == null)
                    {
                        changedCells = new List<ITableCell> { this };
                        tableEvent.ChangedCells = changedCells;
                    }
                    else
                    {
                        changedCells.Add(this);
                    }

                    changed = true;
                }
            }
            PropertyValue = propertyValue;
            MeasureUnit = measureUnit;

            return changed;
        }

        public bool WriteAccess => true;

        public CoreObjectStorageType StorageType => CoreObjectStorageType.Persistent;
    }
}

/*
 * Holds a table-typed property value as jagged rows of values plus column descriptors and row ids.
 * It hands serialization, equality and ordering to TableValueTools, and both Equals overloads
 * funnel into EqualData.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.Table;

namespace Welletec.Polynom.Api.Objects
{
    internal class TablePropertyValueData : PropertyValueData, ITablePropertyValueData
    {
        public TablePropertyValueData(IPropertyDefinition propertyDefinition, IAbstractValue[][] value,
            ITablePropertyValueColumnData[] columns, IReadOnlyList<int> rowIds) : base(propertyDefinition, PropertyType.Table)
        {
            ColumnDatas = columns;
            Value = value;
            RowIds = rowIds;
        }

        public bool Equals(ITablePropertyValueData other)
        {
            return EqualData(this, other);
        }

        public ITablePropertyValueColumnData[] ColumnDatas { get; }
        public IAbstractValue[][] Value { get; }
        /// <summary>
        /// An empty row array still counts as a value; only a null array is null.
        /// </summary>
        public override bool IsNull => Value == null;

        public override byte[] ToBytes()
        {
            return TableValueTools.GetBytes(this);
        }

        /// <summary>
        /// Returns null when ColumnDatas is null, otherwise a fresh object array on each call.
        /// </summary>
        object[] ITableValue.Columns => ColumnDatas?.Cast<object>().ToArray();

        public IReadOnlyList<int> RowIds { get; }

        internal static bool EqualData(ITablePropertyValueData lhsData, ITablePropertyValueData rhsData)
        {
            // Any null side gives false, including two nulls.
            return lhsData != null && rhsData != null && TableValueTools.Equal(lhsData, rhsData);
        }

        protected override int InnerCompare(IPropertyValueData other)
        {
            // The cast throws if other does not implement ITableValue.
            return TableValueTools.Compare(this, (ITableValue) other);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ITablePropertyValueData);
        }

        public override int GetHashCode()
        {
            // Hashes only the row count, so equal tables held in different arrays hash the same.
            return Value?.Length ?? 0;
        }
    }
}

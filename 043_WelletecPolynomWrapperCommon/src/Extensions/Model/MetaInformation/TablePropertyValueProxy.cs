/*
 * Holds a table property value as a jagged array of cells plus lists of columns and row ids. It
 * never matches a filter. Ordering, equality and the byte form go through TableValueTools.
 */
using Welletec.Polynom.Common.Values;
using System.Collections.Generic;
using Welletec.Polynom.Common.Values.Table;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    public class TablePropertyValueProxy : PropertyValueProxy, ITableValue
    {
        /// <summary>
        /// The default table has no rows, and its columns and row ids are null.
        /// </summary>
        public TablePropertyValueProxy(ICommonModelRegistry commonModelRegistry) : this(new IAbstractValue[0][],
            commonModelRegistry, null, null)
        {
        }

        /// <inheritdoc />
        public object[] Columns { get; }

        /// <inheritdoc />
        public IReadOnlyList<int> RowIds { get; }

        /// <inheritdoc />
        public IAbstractValue[][] Value { get; }

        public TablePropertyValueProxy(IAbstractValue[][] value,
            ICommonModelRegistry commonModelRegistry,
            object[] columns,
            IReadOnlyList<int> rowIds,
            ValueHash? hash = null) : base(PropertyDefinitionType.Table,
            commonModelRegistry, hash)
        {
            // The arrays are stored as given, with no null check, and IsNull is not set for a null
            // table.
            Value = value;
            Columns = columns;
            RowIds = rowIds;
        }

        /// <inheritdoc />
        public override string AsString()
        {
           // The text shows the hash code of the array object rather than its cells, so it names
           // the instance and does not describe the contents.
           return $"HashCode: {Value.GetHashCode()}";
        }

        public static bool Suited(IPropertyValueCommon propValue, int operation, int options, IPropertyValueCommon pattern)
        {
            // Every filter operation returns false for tables, including AnyValue.
            return false;
        }

        /// <inheritdoc />
        public override bool Suited(int operation, int options, IPropertyValueCommon pattern)
        {
            return Suited(this, operation, options, pattern);
        }

        public static int CompareTo(IPropertyValueCommon propValue, IPropertyValueCommon otherValue)
        {
            var vl = (ITableValue)otherValue;
            // A null other value compares as smaller and returns 1. A value that is not a table
            // makes the cast above throw.
            if (vl == null)
            {
                return 1;
            }

            return TableValueTools.Compare((ITableValue)propValue, vl);
        }

        /// <inheritdoc />
        public override int CompareTo(IPropertyValueCommon otherValue)
        {
            return CompareTo(this, otherValue);
        }

        /// <inheritdoc />
        public override bool Equal(IPropertyValueCommon otherValue)
        {
            // A value of another type is unequal rather than an error.
            return otherValue is ITableValue vl && TableValueTools.Equal(this, vl);
        }

        /// <inheritdoc />
        public override byte[] ToBytes()
        {
            return TableValueTools.GetBytes(this);
        }
    }
}

/*
 * Declares two integer tags, an event that carries the property qualifier of a column whose
 * measure changed, and a value type that pairs a property qualifier with a measure unit to define
 * a table column.
 */
using System;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.ColumnSource
{
    public class OwnersTableColumnSource
    {
        public const int QualifierTag = 1;
        public const int MeasureTag = 2;
    }

    public class TableColumnMeasureChanged : Event
    {
        public TableColumnMeasureChanged(IPropertyQualifier propertyQualifier)
        {
            PropertyQualifier = propertyQualifier;
        }

        public IPropertyQualifier PropertyQualifier { get; }
    }


    public readonly struct TableColumnDef : IEquatable<TableColumnDef>
    {
        public IPropertyQualifier PropertyQualifier { get; }
        public Measurements.Extensions.Model.IMeasureUnit MeasureUnit { get; }

        public TableColumnDef(IPropertyQualifier propertyQualifier, Measurements.Extensions.Model.IMeasureUnit measureUnit)
        {
            PropertyQualifier = propertyQualifier;
            MeasureUnit = measureUnit;
        }

        /// <summary>
        /// Two definitions are equal only when both members are the same instances, so a definition
        /// built from an equal but distinct qualifier or unit instance is not equal.
        /// </summary>
        public bool Equals(TableColumnDef other)
        {
            return ReferenceEquals(PropertyQualifier, other.PropertyQualifier) &&
                   ReferenceEquals(MeasureUnit, other.MeasureUnit);
        }
    }
}

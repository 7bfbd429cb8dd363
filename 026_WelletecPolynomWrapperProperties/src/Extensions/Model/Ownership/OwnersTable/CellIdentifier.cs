/*
 * Identifies a table cell by its row and column, with value equality so identifiers built from the
 * same pair compare and hash alike.
 */
using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
    public struct CellIdentifier : IEquatable<CellIdentifier>
    {
        public CellIdentifier(ITableRow row, ITableColumn column)
        {
            Column = column;
            Row = row;
        }

        public ITableColumn Column { get; }
        public ITableRow Row { get; }

        public override bool Equals(object obj)
        {
            return obj is CellIdentifier identifier && Equals(identifier);
        }

        public bool Equals(CellIdentifier other)
        {
            // Static object.Equals treats two null members as equal and otherwise uses the
            // member's own Equals.
            return Equals(Column, other.Column) && Equals(Row, other.Row);
        }

        public override int GetHashCode()
        {
            // The multiply wraps on overflow instead of throwing; a null member contributes 0.
            unchecked
            {
                return ( ( Column?.GetHashCode() ?? 0 ) * 397 ) ^ ( Row?.GetHashCode() ?? 0 );
            }
        }
    }
}

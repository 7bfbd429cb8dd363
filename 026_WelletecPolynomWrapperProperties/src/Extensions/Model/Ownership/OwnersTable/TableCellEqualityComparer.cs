/*
 * Treats cells as equal when their property values satisfy Equal. A null value equals only another
 * null value. The hash is the value's Hash, or 0 when the value is null.
 */
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
    public class TableCellEqualityComparer : IEqualityComparer<TableCell>
    {
        public bool Equals(TableCell cell1, TableCell cell2)
        {
            var prop1 = cell1?.PropertyValue;
            var prop2 = cell2?.PropertyValue;

            if (prop1 == null || prop2 == null)
            {
                // Both null gives true; exactly one null gives false.
                return ReferenceEquals(prop1, prop2);
            }

            return prop1.Equal(prop2);
        }

        public int GetHashCode(TableCell obj)
        {
            return obj.PropertyValue?.Hash ?? 0;
        }
    }
}

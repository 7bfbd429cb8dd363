/*
 * Orders cells by their property values, with a null cell treated the same as a null value. Null
 * values sort first, and two nulls compare equal. Enum values that share a definition are compared
 * by Index in reverse: indexes 3 and 1 give 1.CompareTo(3), which is -1, so the cell with index 3
 * sorts first. Every other pair uses prop1.CompareTo(prop2).
 */
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
    public class TableCellComparer : IComparer<ITableCell>
    {
        public int Compare(ITableCell cell1, ITableCell cell2)
        {
            var result = 0;

            var prop1 = cell1?.PropertyValue;
            var prop2 = cell2?.PropertyValue;
            if (prop1 == null && prop2 != null)
            {
                result = -1;
            }
            else if (prop1 != null && prop2 == null)
            {
                result = 1;
            }
            else if (prop1 != null)
            {
                if (prop1 is IEnumPropertyValue propEnum1 &&
                    prop2 is IEnumPropertyValue propEnum2 &&
                    propEnum1.Definition == propEnum2.Definition)
                {
                    return propEnum2.Index.CompareTo(propEnum1.Index);
                }

                result = prop1.CompareTo(prop2);
            }

            return result;
        }

    }
}

/*
 * Orders table cell values for sorting. Cells with no property value come before cells that have
 * one, and enum values sharing one definition are compared by their index. Every other pair falls
 * back to the values' own CompareTo.
 */
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
	public class TableCellValueComparer : IComparer<ITableCellValue>
	{
		public int Compare(ITableCellValue value1, ITableCellValue value2)
		{
			// Stays 0 when neither side has a property value, including when either cell itself is
			// null.
			int result = 0;
			IPropertyValue propertyValue = ((value1 != null) ? value1.PropertyValue : null);
			IPropertyValue propertyValue2 = ((value2 != null) ? value2.PropertyValue : null);
			if (propertyValue == null && propertyValue2 != null)
			{
				result = -1;
			}
			else if (propertyValue != null && propertyValue2 == null)
			{
				result = 1;
			}
			else if (propertyValue != null)
			{
				IEnumPropertyValue enumPropertyValue = propertyValue as IEnumPropertyValue;
				if (enumPropertyValue != null)
				{
					IEnumPropertyValue enumPropertyValue2 = propertyValue2 as IEnumPropertyValue;
					if (enumPropertyValue2 != null && ((IPropertyValue)enumPropertyValue).Definition == ((IPropertyValue)enumPropertyValue2).Definition)
					{
						// The arguments are reversed, so a higher enum index sorts first; for
						// indexes 2 and 5 the result is 5.CompareTo(2), which is positive, placing
						// the index-5 value ahead.
						return enumPropertyValue2.Index.CompareTo(enumPropertyValue.Index);
					}
				}
				// Enum values of different definitions, and an enum value paired with a non-enum
				// value, also reach this general comparison.
				result = ((IPropertyValueCommon)propertyValue).CompareTo((IPropertyValueCommon)propertyValue2);
			}
			return result;
		}
	}
}

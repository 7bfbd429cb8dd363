/*
 * Decides whether two table cell values are equal by first comparing their property values, with
 * two missing values counting as equal. It then requires their measure units to match too, so the
 * same value in different units counts as different. Hash codes use only the property value's
 * hash, so cells that are equal always hash alike.
 */
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
	public class TableCellValueEqualityComparer : IEqualityComparer<ITableCellValue>
	{
		public bool Equals(ITableCellValue value1, ITableCellValue value2)
		{
			bool valuesEqual;
			IPropertyValue propertyValue = ((value1 != null) ? value1.PropertyValue : null);
			IPropertyValue propertyValue2 = ((value2 != null) ? value2.PropertyValue : null);
			// Reference equality also covers both values being null, including when a cell itself
			// is null.
			if (propertyValue == propertyValue2)
			{
				valuesEqual = true;
			}
			else if (propertyValue == null || propertyValue2 == null)
			{
				valuesEqual = false;
			}
			else
			{
				valuesEqual = ((IPropertyValueCommon)propertyValue).Equal((IPropertyValueCommon)propertyValue2);
			}
			if (!valuesEqual)
			{
				return false;
			}
			IMeasureUnit measureUnit = ((value1 != null) ? value1.MeasureUnit : null);
			IMeasureUnit measureUnit2 = ((value2 != null) ? value2.MeasureUnit : null);
			// Units are checked only after the values match; two null units count as equal, one
			// null unit does not.
			if (measureUnit == measureUnit2)
			{
				return true;
			}
			if (measureUnit == null || measureUnit2 == null)
			{
				return false;
			}
			return measureUnit.Equals(measureUnit2);
		}

		public int GetHashCode(ITableCellValue obj)
		{
			// The unit is left out of the hash, which is allowed because equal cells always have
			// equal values; a cell without a property value hashes to 0.
			return ((IPropertyValueCommon)obj.PropertyValue)?.Hash ?? 0;
		}
	}
}

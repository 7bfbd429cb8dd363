/*
 * Orders properties by their values, placing properties without a value, and null properties,
 * first and otherwise deferring to the values' own CompareTo.
 */
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
	public class TablePropertyComparer : IComparer<IProperty>
	{
		public int Compare(IProperty property1, IProperty property2)
		{
			// Stays 0 when both values are missing.
			int result = 0;
			IPropertyValue propertyValue = ((property1 != null) ? property1.Value : null);
			IPropertyValue propertyValue2 = ((property2 != null) ? property2.Value : null);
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
				// Unlike the cell value comparer, enum values get no index-based ordering here.
				result = ((IPropertyValueCommon)propertyValue).CompareTo((IPropertyValueCommon)propertyValue2);
			}
			return result;
		}
	}
}

/*
 * Compares properties by value equality, treating two missing values as equal and a missing value
 * as different from a present one. The hash is built from the value's own hash.
 */
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
	public class TablePropertyEqualityComparer : IEqualityComparer<IProperty>
	{
		public bool Equals(IProperty property1, IProperty property2)
		{
			IPropertyValue propertyValue = ((property1 != null) ? property1.Value : null);
			IPropertyValue propertyValue2 = ((property2 != null) ? property2.Value : null);
			if (propertyValue != null && propertyValue2 != null)
			{
				return ((IPropertyValueCommon)propertyValue).Equal((IPropertyValueCommon)propertyValue2);
			}
			// Reached only when at least one value is null, so this is true only if both are null.
			return propertyValue == propertyValue2;
		}

		public int GetHashCode(IProperty obj)
		{
			IPropertyValueCommon propertyValueCommon = (IPropertyValueCommon)obj.Value;
			// A property without a value hashes to 0, consistent with two missing values being
			// equal.
			if (propertyValueCommon == null)
			{
				return 0;
			}
			return propertyValueCommon.Hash.GetHashCode();
		}
	}
}

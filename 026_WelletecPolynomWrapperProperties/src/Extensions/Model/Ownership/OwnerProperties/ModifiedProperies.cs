/*
 * Collects one change set: properties added, properties changed with their value differences, and
 * properties removed. Only the added list is created by the constructor; the other two start null.
 */
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties
{
	public class ModifiedProperies
	{
		public ModifiedProperies()
		{
			AddedProperties = new List<IProperty>();
		}
		public IList<IProperty> AddedProperties { get; set; }

		public Dictionary<IProperty, PropertyValueDifference>? ChangedProperties { get; set; }

		public IList<IProperty> RemovedProperties { get; set; }
	}
}

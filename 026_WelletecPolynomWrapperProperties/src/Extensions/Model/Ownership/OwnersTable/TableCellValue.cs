/*
 * Holds one immutable cell value for the owners table: a property value together with its
 * definition and the measure unit it is shown in. It also carries an object identity from the
 * registry's id generator, so it can be tracked like other permanently stored model objects.
 */
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
	public class TableCellValue : ITableCellValue, IStoreable, IIdentificable
	{
		public IPropertyValue PropertyValue { get; }

		public IPropertyDefinition PropertyDefinition { get; }

		public IMeasureUnit MeasureUnit { get; }

		public bool WriteAccess => true;

		public int ObjectId { get; }

		public short TypeId { get; }

		public CoreObjectStorageType StorageType => CoreObjectStorageType.Permanent;

		public TableCellValue(IPropertyValue propertyValue, IPropertyDefinition propertyDefinition, IMeasureUnit measureUnit, IPropertiesModelRegistry registry)
		{
			// Each instance gets a fresh type id and object id under the "TableCellValue" kind, so
			// two values with equal contents still have distinct identities.
			SimpleIdentifier simpleIdentifier = registry.CommonModelRegistry.ObjectIdGenerator.GenerateObjectId("TableCellValue");
			TypeId = simpleIdentifier.TypeId;
			ObjectId = simpleIdentifier.Id;
			PropertyValue = propertyValue;
			PropertyDefinition = propertyDefinition;
			MeasureUnit = measureUnit;
		}
	}
}

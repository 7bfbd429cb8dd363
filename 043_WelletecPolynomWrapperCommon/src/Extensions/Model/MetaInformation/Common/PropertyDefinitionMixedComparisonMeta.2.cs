/*
 * Provides, for each mixed comparison type, one shared object that maps comparison operation codes
 * to their reverse operations. The static factory builds an instance once per type by choosing the
 * subclass in a switch, then caches it in a static dictionary. Each subclass fills its map from
 * the base constructor through FillReverseOperationsMap.
 */
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common
{
	public abstract class PropertyDefinitionMixedComparisonMeta
	{
		private static Dictionary<PropertyDefinitionMixedComparisonType, PropertyDefinitionMixedComparisonMeta> _mixedComparisonMetas =
			new Dictionary<PropertyDefinitionMixedComparisonType, PropertyDefinitionMixedComparisonMeta>();

		private readonly Dictionary<int, int> _reverseOperationsMap = new Dictionary<int, int>();

		protected PropertyDefinitionMixedComparisonMeta()
		{
			// The abstract fill runs during base construction, before the subclass constructor
			// body, so overrides can rely only on state that is already set up by then.
			FillReverseOperationsMap();
		}

		protected abstract void FillReverseOperationsMap();


		protected void AddReverseOperationsRecord(int operation, int reverseOperation)
		{
			// Dictionary.Add throws on a repeated operation code, so each code can be registered
			// only once.
			_reverseOperationsMap.Add(operation, reverseOperation);
		}

		public int GetReverseOperation(int operation)
		{
			// The indexer throws KeyNotFoundException for an operation that has no reverse;
			// TryGetReverseOperation returns false instead.
			return _reverseOperationsMap[operation];
		}

		public bool TryGetReverseOperation(int operation, out int reverseOperation)
		{
			return _reverseOperationsMap.TryGetValue(operation, out reverseOperation);
		}

		public static PropertyDefinitionMixedComparisonMeta
			GetPropertyDefinitionMixedComparisonMetaInformation(PropertyDefinitionMixedComparisonType
				propertyDefinitionType)
		{
			// Repeated calls for the same type return the same cached instance.
			if (_mixedComparisonMetas.TryGetValue(propertyDefinitionType, out var meta))
			{
				return meta;
			}

			switch (propertyDefinitionType)
			{
				case PropertyDefinitionMixedComparisonType.Binary:
					meta = new BinaryPropertyDefinitionMixedComparisonMeta();
					break;
				case PropertyDefinitionMixedComparisonType.BooleanBased:
					meta = new BooleanBasedPropertyDefinitionMixedComparisonMeta();
					break;
				case PropertyDefinitionMixedComparisonType.Color:
					meta = new ColorPropertyDefinitionMixedComparisonMeta();
					break;
				case PropertyDefinitionMixedComparisonType.DateTime:
					meta = new DateTimePropertyDefinitionMixedComparisonMeta();
					break;
				case PropertyDefinitionMixedComparisonType.TextBased:
					meta = new TextBasedPropertyDefinitionMixedComparisonMeta();
					break;
				case PropertyDefinitionMixedComparisonType.Image:
					meta = new ImagePropertyDefinitionMixedComparisonMeta();
					break;
				case PropertyDefinitionMixedComparisonType.Numeric:
					meta = new NumericPropertyDefinitionMixedComparisonMeta();
					break;
				case PropertyDefinitionMixedComparisonType.Optical:
					meta = new OpticalPropertyDefinitionMixedComparisonMeta();
					break;
				case PropertyDefinitionMixedComparisonType.Guid:
					meta = new GuidPropertyDefinitionMixedComparisonMeta();
					break;
				case PropertyDefinitionMixedComparisonType.Table:
					meta = new TablePropertyDefinitionMixedComparisonMeta();
					break;
				default:
					// A type not listed here throws before anything is cached.
					throw new ArgumentOutOfRangeException(nameof(propertyDefinitionType), propertyDefinitionType, null);
			}

			_mixedComparisonMetas.Add(propertyDefinitionType, meta);

			return meta;
		}
	}
}

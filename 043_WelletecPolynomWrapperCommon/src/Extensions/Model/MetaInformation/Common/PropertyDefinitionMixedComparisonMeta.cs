using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common
{
	/// <summary>
	/// Класс, инкапсулирующий мета информацию о типах копарений, используемых в сравнивателе. В данном классе хранятся мини метамодели
	/// </summary>
	/// <remarks>
	/// Расчёт на то, что менять операции для сравнения будем редко. Также, если операции добавятся, то будут добавлены не случайным образом.
	/// А в конец.
	/// Поэтому если нужно будет добавить, то добавим в мета информацию и добавим приведение к константе типа операций в PropertyValueComparer
	/// </remarks>
	public abstract class PropertyDefinitionMixedComparisonMeta
	{
		/// <summary>
		/// Maps an operation number to its reverse. Each key may be added only once, because
		/// Dictionary.Add throws on a duplicate.
		/// </summary>
		private readonly Dictionary<int, int> _reverseOperationsMap = new Dictionary<int, int>();

		/// <summary>
		/// This calls the abstract FillReverseOperationsMap from the base constructor, before any
		/// derived constructor body runs. Overrides must not depend on state that a derived
		/// constructor sets.
		/// </summary>
		protected PropertyDefinitionMixedComparisonMeta()
		{
			FillReverseOperationsMap();
		}

		/// <summary>
		/// Метод для задания таблици обратных операций
		/// </summary>
		protected abstract void FillReverseOperationsMap();

		/// <summary>
		/// Метод для номера операции и её обратного номера
		/// </summary>
		/// <param name="operation">Номер операции</param>
		/// <param name="reverseOperation">Номер обратной операции</param>
		protected void AddReverseOperationsRecord(int operation, int reverseOperation)
		{
			_reverseOperationsMap.Add(operation, reverseOperation);
		}

		/// <summary>
		/// Получить обратную операцию по операции
		/// </summary>
		/// <param name="operation">Идентификатор оператора</param>
		public int GetReverseOperation(int operation)
		{
			// An operation with no reverse record throws KeyNotFoundException. Use
			// TryGetReverseOperation when the operation may be unmapped.
			return _reverseOperationsMap[operation];
		}

		/// <summary>
		/// Returns false and leaves reverseOperation at 0 for an operation with no record.
		/// </summary>
		public bool TryGetReverseOperation(int operation, out int reverseOperation)
		{
			return _reverseOperationsMap.TryGetValue(operation, out reverseOperation);
		}

		/// <summary>
		/// Получить экземлпяр мета инфы о сравнениях для типа свойтва по его типу
		/// </summary>
		/// <param name="propertyDefinitionType"></param>
		/// <returns></returns>
		public static PropertyDefinitionMixedComparisonMeta GetPropertyDefinitionMixedComparisonMetaInformation(PropertyDefinitionMixedComparisonType propertyDefinitionType)
		{
			// Each comparison type gets one shared instance, built on first request and reused
			// afterwards.
			lock (_mixedComparisonMetas)
			{
			if (_mixedComparisonMetas.TryGetValue(propertyDefinitionType, out var compareMeta) == false)
			{
				// An unknown type throws ArgumentOutOfRangeException, and nothing is cached for
				// it.
				compareMeta = propertyDefinitionType switch
				{
					PropertyDefinitionMixedComparisonType.Binary => new BinaryPropertyDefinitionMixedComparisonMeta(),
					PropertyDefinitionMixedComparisonType.BooleanBased => new BooleanBasedPropertyDefinitionMixedComparisonMeta(),
					PropertyDefinitionMixedComparisonType.Color => new ColorPropertyDefinitionMixedComparisonMeta(),
					PropertyDefinitionMixedComparisonType.DateTime => new DateTimePropertyDefinitionMixedComparisonMeta(),
					PropertyDefinitionMixedComparisonType.TextBased => new TextBasedPropertyDefinitionMixedComparisonMeta(),
					PropertyDefinitionMixedComparisonType.Image => new ImagePropertyDefinitionMixedComparisonMeta(),
					PropertyDefinitionMixedComparisonType.Numeric => new NumericPropertyDefinitionMixedComparisonMeta(),
					PropertyDefinitionMixedComparisonType.Optical => new OpticalPropertyDefinitionMixedComparisonMeta(),
					PropertyDefinitionMixedComparisonType.Guid => new GuidPropertyDefinitionMixedComparisonMeta(),
					PropertyDefinitionMixedComparisonType.Table => new TablePropertyDefinitionMixedComparisonMeta(),
					_ => throw new ArgumentOutOfRangeException(nameof(propertyDefinitionType), propertyDefinitionType, null),
				};
				
				_mixedComparisonMetas.Add(propertyDefinitionType, compareMeta);
			}

			return compareMeta;
			}
		}

		/// <summary>
		/// Keyed by comparison type. It holds at most one meta instance per type for the life of
		/// the process.
		/// </summary>
		private static Dictionary<PropertyDefinitionMixedComparisonType, PropertyDefinitionMixedComparisonMeta> _mixedComparisonMetas = new Dictionary<PropertyDefinitionMixedComparisonType, PropertyDefinitionMixedComparisonMeta>();
	}
}

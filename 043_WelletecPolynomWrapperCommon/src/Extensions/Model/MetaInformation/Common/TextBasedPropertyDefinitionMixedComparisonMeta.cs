namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common
{
	/// <summary>
	/// Текстовые типы свойтв
	/// </summary>
	/// <remarks>
	/// Строковый тип определения свойства имеет дополнительные константы сравнения:
	/// - Содержит (Contains)
	/// - Не содержит (Not Contains)
	/// - Содержится (Is Contained)
	/// - Не содержится (Is Not Contained)
	/// - Начинается с (StartsWith)
	/// - Заканчивается на (EndsWith)
	/// - Точное совпадение (Exact Equal)
	/// - Не совпадает (Not Equal)
	/// - Сходится с (Match)
	/// Также предоставляет одну константу опции сравнения (значения после которых не учитывается при поиске):
	/// - Чувствительно к регистру (Case Sensitive)
	/// </remarks>
	public class TextBasedPropertyDefinitionMixedComparisonMeta : PropertyDefinitionMixedComparisonMeta
	{
		/// <summary>
		/// Equal, NotEqual and Iso13399 are their own reverse. Contains and NotContains pair with
		/// their "is contained" forms in both directions. Operations not listed here, such as
		/// StartsWith, have no reverse.
		/// </summary>
		protected override void FillReverseOperationsMap()
		{
			AddReverseOperationsRecord(TextBasedComparisonOperation.Equal);
			AddReverseOperationsRecord(TextBasedComparisonOperation.NotEqual);
			AddReverseOperationsRecord(TextBasedComparisonOperation.Contains, TextBasedComparisonOperation.IsContained);
			AddReverseOperationsRecord(TextBasedComparisonOperation.NotContains, TextBasedComparisonOperation.IsNotContained);
			AddReverseOperationsRecord(TextBasedComparisonOperation.Iso13399);
		}

		/// <summary>
		/// Writes the pair both ways, so that Contains becomes IsContained and back. Passing the
		/// same operation twice would throw on the duplicate key, so use the single-argument
		/// overload for self-reverse.
		/// </summary>
		private void AddReverseOperationsRecord(TextBasedComparisonOperation operation, TextBasedComparisonOperation reverseOperation)
		{
			var operationInt = (int)operation;
			var reverseOperationInt = (int)reverseOperation;
			AddReverseOperationsRecord(operationInt, reverseOperationInt);
			AddReverseOperationsRecord(reverseOperationInt, operationInt);
		}

		private void AddReverseOperationsRecord(TextBasedComparisonOperation operation)
		{
			var operationInt = (int)operation;
			AddReverseOperationsRecord(operationInt, operationInt);
		}
	}
}

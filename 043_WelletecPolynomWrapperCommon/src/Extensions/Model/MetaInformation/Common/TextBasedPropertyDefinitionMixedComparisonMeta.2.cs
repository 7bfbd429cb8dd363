/*
 * Fills the reverse-operation map for text comparisons. Equal, NotEqual and Iso13399 reverse to
 * themselves, while Contains and IsContained reverse to each other, as do NotContains and
 * IsNotContained. StartsWith, EndsWith and Match get no entry.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common
{
	public class TextBasedPropertyDefinitionMixedComparisonMeta : PropertyDefinitionMixedComparisonMeta
	{
		protected override void FillReverseOperationsMap()
		{
			AddReverseOperationsRecord(TextBasedComparisonOperation.Equal);
			AddReverseOperationsRecord(TextBasedComparisonOperation.NotEqual);
			AddReverseOperationsRecord(TextBasedComparisonOperation.Contains, TextBasedComparisonOperation.IsContained);
			AddReverseOperationsRecord(TextBasedComparisonOperation.NotContains,
				TextBasedComparisonOperation.IsNotContained);
			AddReverseOperationsRecord(TextBasedComparisonOperation.Iso13399);
		}

		private void AddReverseOperationsRecord(TextBasedComparisonOperation operation,
			TextBasedComparisonOperation reverseOperation)
		{
			var operationValue = (int)operation;
			var reverseOperationValue = (int)reverseOperation;
			AddReverseOperationsRecord(operationValue, reverseOperationValue);
			// Both directions are added, so Contains gives IsContained and IsContained gives
			// Contains.
			AddReverseOperationsRecord(reverseOperationValue, operationValue);
		}

		private void AddReverseOperationsRecord(TextBasedComparisonOperation operation)
		{
			var value = (int)operation;
			// A self-reverse entry maps the operation code to itself.
			AddReverseOperationsRecord(value, value);
		}
	}
}

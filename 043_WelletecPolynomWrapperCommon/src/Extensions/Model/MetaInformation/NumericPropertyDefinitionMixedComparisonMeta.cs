/*
 * Fills the reverse-operation map for numeric comparisons. Equal and NotEqual map to themselves.
 * Each other pair is registered in both directions: Greater with Less, LessOrEqual with
 * GreaterOrEqual, Contains with IsContained, and NotContains with IsNotContained.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    public class NumericPropertyDefinitionMixedComparisonMeta : PropertyDefinitionMixedComparisonMeta
    {
        protected override void FillReverseOperationsMap()
        {
            AddReverseOperationsRecord(NumericBasedComparisonOperation.Equal);
            AddReverseOperationsRecord(NumericBasedComparisonOperation.NotEqual);
            AddReverseOperationsRecord(NumericBasedComparisonOperation.Greater, NumericBasedComparisonOperation.Less);
            AddReverseOperationsRecord(NumericBasedComparisonOperation.LessOrEqual, NumericBasedComparisonOperation.GreaterOrEqual);
            AddReverseOperationsRecord(NumericBasedComparisonOperation.Contains, NumericBasedComparisonOperation.IsContained);
            AddReverseOperationsRecord(NumericBasedComparisonOperation.NotContains, NumericBasedComparisonOperation.IsNotContained);
        }        

        /// <summary>
        /// Self-mapped operations are recorded once, with the same code on both sides.
        /// </summary>
        private void AddReverseOperationsRecord(NumericBasedComparisonOperation operation)
        {
            var operationValue = (int)operation;
            AddReverseOperationsRecord(operationValue, operationValue);
        }

        /// <summary>
        /// Both directions are added, so a lookup by either member of the pair finds the other.
        /// </summary>
        private void AddReverseOperationsRecord(NumericBasedComparisonOperation operation, NumericBasedComparisonOperation reverseOperation)
        {
            AddReverseOperationsRecord((int)operation, (int)reverseOperation);
            AddReverseOperationsRecord((int)reverseOperation, (int)operation);
        }
    }
    
}

/*
 * Registers the reverse-operation records for binary comparisons. Equal and NotEqual each map onto
 * themselves, because swapping the two operands leaves either result unchanged.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    public class BinaryPropertyDefinitionMixedComparisonMeta : PropertyDefinitionMixedComparisonMeta
    {
        protected override void FillReverseOperationsMap()
        {
            AddReverseOperationsRecord(BinaryComparisonOperation.Equal);
            AddReverseOperationsRecord(BinaryComparisonOperation.NotEqual);
        }        

        /// <summary>
        /// Helper for self-mapped operations: it passes the same numeric code as both the operation
        /// and its reverse.
        /// </summary>
        private void AddReverseOperationsRecord(BinaryComparisonOperation operation)
        {
            var operationValue = (int)operation;
            AddReverseOperationsRecord(operationValue, operationValue);
        }
    }
    
}

/*
 * Registers the reverse-operation records for color comparisons. Equal and NotEqual each map onto
 * themselves, because swapping the operands does not change either result.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    public class ColorPropertyDefinitionMixedComparisonMeta : PropertyDefinitionMixedComparisonMeta
    {
        protected override void FillReverseOperationsMap()
        {
            AddReverseOperationsRecord(ColorComparisonOperation.Equal);
            AddReverseOperationsRecord(ColorComparisonOperation.NotEqual);
        }        

        /// <summary>
        /// Helper that passes the same numeric code as both the operation and its reverse.
        /// </summary>
        private void AddReverseOperationsRecord(ColorComparisonOperation operation)
        {
            var operationValue = (int)operation;
            AddReverseOperationsRecord(operationValue, operationValue);
        }
    }
    
}

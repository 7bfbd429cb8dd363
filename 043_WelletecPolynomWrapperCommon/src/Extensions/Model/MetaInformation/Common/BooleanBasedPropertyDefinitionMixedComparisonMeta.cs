/*
 * Fills the base class's reverse-operations map for boolean-based comparisons, mapping Equal and
 * NotEqual each to itself.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

public class BooleanBasedPropertyDefinitionMixedComparisonMeta : PropertyDefinitionMixedComparisonMeta
{
    protected override void FillReverseOperationsMap()
    {
        AddReverseOperationsRecord(BooleanComparisonOperation.Equal);
        AddReverseOperationsRecord(BooleanComparisonOperation.NotEqual);
    }

    private void AddReverseOperationsRecord(BooleanComparisonOperation operation)
    {
        // The enum is cast to int so the same number serves as both key and reverse.
        var intOperation = (int)operation;
        AddReverseOperationsRecord(intOperation, intOperation);
    }
}

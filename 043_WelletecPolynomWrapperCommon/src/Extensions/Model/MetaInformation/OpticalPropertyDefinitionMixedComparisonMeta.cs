/*
 * Fills the reverse-operation map for optical mixed comparisons with Equal and NotEqual, each
 * paired with itself, since swapping the two sides of an equality or inequality test leaves the
 * operation unchanged.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
  public class OpticalPropertyDefinitionMixedComparisonMeta : PropertyDefinitionMixedComparisonMeta
  {
    #region PropertyDefinitionMixedComparisonMeta member overrides

    protected override void FillReverseOperationsMap()
    {
      AddReverseOperationsRecord(OpticalComparisonOperation.Equal);
      AddReverseOperationsRecord(OpticalComparisonOperation.NotEqual);
    }

    #endregion

    #region private members

    private void AddReverseOperationsRecord(OpticalComparisonOperation operation)
    {
      var op = (int)operation;
      AddReverseOperationsRecord(op, op);
    }

    #endregion
  }
}

/*
 * Exception type derived from WrappersException; it only passes its message to the base and adds
 * nothing.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties.Exceptions;

public class CannotSetMeasureUnitInvalidMeasureEntityException : WrappersException
{
  public CannotSetMeasureUnitInvalidMeasureEntityException(string message) : base(message)
  {
  }
}

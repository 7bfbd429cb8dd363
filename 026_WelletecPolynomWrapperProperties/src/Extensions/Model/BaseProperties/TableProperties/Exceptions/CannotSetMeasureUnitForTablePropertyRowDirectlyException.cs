/*
 * Exception derived from WrappersException whose only member is a constructor that forwards a
 * message.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.Exceptions
{
  public class CannotSetMeasureUnitForTablePropertyRowDirectlyException : WrappersException
  {
    public CannotSetMeasureUnitForTablePropertyRowDirectlyException(string message) : base(message) { }
  }
}

/*
 * Exception derived from WrappersException that only carries a message, which is passed through to
 * the base constructor.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.Exceptions
{
  public class CannotAssignValueToRowForAnyPropertyQualifierExceptTableColumnFromCurrentTableException : WrappersException
  {
    public CannotAssignValueToRowForAnyPropertyQualifierExceptTableColumnFromCurrentTableException(string message) : base(message) { }
  }
}

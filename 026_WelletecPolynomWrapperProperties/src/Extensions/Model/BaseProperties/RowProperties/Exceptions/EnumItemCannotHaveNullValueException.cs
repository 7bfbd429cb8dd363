/*
 * Exception derived from the wrappers exception base; its constructor just forwards the message
 * upward.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.Exceptions;

public class EnumItemCannotHaveNullValueException : WrappersException
{
    public EnumItemCannotHaveNullValueException(string message) : base(message) {}
}

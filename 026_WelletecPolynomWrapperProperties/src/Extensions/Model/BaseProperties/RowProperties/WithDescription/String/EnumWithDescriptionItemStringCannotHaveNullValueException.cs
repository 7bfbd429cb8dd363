/*
 * Exception derived from WrappersException that carries only a message, which it passes unchanged
 * to the base constructor.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.String
{
    public class EnumWithDescriptionItemStringCannotHaveNullValueException : WrappersException
    {
        public EnumWithDescriptionItemStringCannotHaveNullValueException(string message)
            : base(message)
        {
        }
    }
}

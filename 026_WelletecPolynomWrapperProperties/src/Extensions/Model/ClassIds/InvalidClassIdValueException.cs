/*
 * Exception thrown when a class identifier value is not allowed, carrying a resource message.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds
{
    public class InvalidClassIdValueException : WrappersException
    {
        public InvalidClassIdValueException(string message) : base(message)
        {
        }
    }
}

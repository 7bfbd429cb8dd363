/*
 * WrappersException subtype that carries only a message, passed directly to the base constructor.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.Exceptions
{
    public class ExternalAuthorizationException : WrappersException
    {
        public ExternalAuthorizationException(string message) 
            : base(message)
        { }
    }
}

/*
 * WrappersException subtype for standard-reference failures; the constructor passes the message
 * and its params arguments straight to the base.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.Exceptions
{
    public class StandardReferencesException : WrappersException
    {
        public StandardReferencesException(string message, params object[] args)
            : base(message, args)
        {
        }
    }
}

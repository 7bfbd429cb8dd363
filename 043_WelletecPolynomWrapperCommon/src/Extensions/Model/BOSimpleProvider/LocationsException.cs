/*
 * Exception derived from WrappersException whose constructor passes a message and params arguments
 * straight to the base constructor.
 */
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider
{
    public class LocationsException : WrappersException
    {
        public LocationsException(string message, params object[] args) : base(message, args)
        {
        }
    }
}

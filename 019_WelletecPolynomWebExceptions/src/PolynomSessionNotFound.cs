/*
 * Reports a missing session through ApiException. The parameterless constructor sets
 * HttpStatusCode.NotFound, the PolynomSessionNotFound code and the SessionNotFound text. The other
 * constructors leave the status either to ApiException or to the caller.
 */
using System.Net;
using Welletec.Polynom.Web.Localization.Resources;

namespace Welletec.Polynom.Web.Exceptions
{
    public class PolynomSessionNotFound : ApiException
    {
        public PolynomSessionNotFound() : base(HttpStatusCode.NotFound, ErrorCodes.PolynomSessionNotFound, ErrorStrings.SessionNotFound)
        {
        }

        public PolynomSessionNotFound(string message) : base (message)
        {
        }
        
        public PolynomSessionNotFound(string message, System.Exception ex) : base(message, ex)
        {
        }

        public PolynomSessionNotFound(HttpStatusCode status, string message) : base(status, message)
        {
        }
    }
}

/*
 * Reports the RequestCannotBeNull condition through ApiException. Only the parameterless
 * constructor fixes HttpStatusCode.BadRequest and that text; the others take the message, and
 * optionally the status, from the caller.
 */
using System.Net;
using Welletec.Polynom.Web.Localization.Resources;

namespace Welletec.Polynom.Web.Exceptions
{
    public class RequestNullException :
        ApiException
    {
        public RequestNullException() : base(HttpStatusCode.BadRequest, ErrorStrings.RequestCannotBeNull)
        {
        }

        public RequestNullException(string message) : base(message)
        {
        }
        
        public RequestNullException(string message, System.Exception ex) : base(message, ex)
        {
        }
        
        public RequestNullException(HttpStatusCode status, string message) : base(status, message)
        {
        }
    }
}

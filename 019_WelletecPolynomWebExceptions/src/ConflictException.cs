/*
 * Signals a state conflict through ApiException with HttpStatusCode.Conflict and defaults to the
 * ServerDetectedStateConflict text. The constructor that takes an inner exception passes no
 * status, leaving that to ApiException.
 */
using System.Net;
using System;
using Welletec.Polynom.Web.Localization.Resources;

namespace Welletec.Polynom.Web.Exceptions
{
    public class ConflictException :
        ApiException
    {
        public ConflictException() : base(HttpStatusCode.Conflict, ErrorStrings.ServerDetectedStateConflict)
        {
        }

        public ConflictException(string message) : base(HttpStatusCode.Conflict, message)
        {
        }
        
        public ConflictException(string message, Exception ex) : base(message, ex)
        {
        }

        public ConflictException(int code, string message) : base(HttpStatusCode.Conflict, code, message)
        {
        }
    }
}

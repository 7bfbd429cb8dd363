/*
 * Base not-found error built on AppException, defaulting to ErrorCodes.NotFound with the generic
 * NotFound text. DataNotFoundException extends it, and two constructors let the caller override
 * the code.
 */
using System;
using Welletec.Polynom.Web.Localization.Resources;

namespace Welletec.Polynom.Web.Exceptions
{
    public class NotFoundException :
        AppException
    {
        public NotFoundException() : base(ErrorCodes.NotFound, ErrorStrings.NotFound)
        {
        }
        
        public NotFoundException(int code, string message) : base(code, message)
        {
        }
        
        public NotFoundException(int code, string message, System.Exception innerException) :
            base(code, message, innerException)
        {
        }

        public NotFoundException(string message) : base(ErrorCodes.NotFound, message)
        {
        }
    }
}

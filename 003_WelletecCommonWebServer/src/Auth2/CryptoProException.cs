/*
 * Exception type thrown by the certificate and signature checks, optionally wrapping the
 * underlying failure.
 */
using System;

namespace Welletec.Common.Web.Server.Auth2
{
    class CryptoProException : Exception
    {
        public CryptoProException(string message) : base(message) { }
        public CryptoProException(string message, Exception innerException) : base(message, innerException) { }
    }
}

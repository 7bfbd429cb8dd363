/*
 * Carries a message between two users identified by username, together with an error text; each
 * field defaults to an empty string rather than null.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.PGSQL;
using Welletec.GARVANEX.Console.ConsoleCommon;
using System.Net.Mail;
using Microsoft.Extensions.Logging;


namespace Welletec.GARVANEX.Console.Data
{
    public class MailInfo
    {
        public string UsernameFrom { get; set; } = string.Empty;
        public string UsernameTo { get; set; } = string.Empty;
        public string Message { get; set; } = string.Empty;
        public string ErrorMessage { get; set; } = string.Empty;
    }
}

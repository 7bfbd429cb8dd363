/*
 * Declares one asynchronous send that takes a timeout in seconds and returns a success flag with a
 * message.
 */
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Console.Data
{
    public interface IMailService
    {
        Task<(bool Success, string Message)> SendEmailAsync(string usernameFrom, string usernameTo, string emailTo, string subject, string message, int timeoutSec);
    }
}

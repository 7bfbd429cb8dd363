// Sends the console's e-mail through the SMTP server of MailSettings.
using System.Net;
using System.Net.Mail;

namespace Welletec.GARVANEX.Console.Data
{
    public class MailService : IMailService
    {
        private readonly MailSettings settings;

        public MailService(MailSettings settings) { this.settings = settings; }

        public async Task<(bool Success, string Message)> SendEmailAsync(string usernameFrom, string usernameTo, string emailTo, string subject, string message, int timeoutSec)
        {
            if (string.IsNullOrEmpty(settings.SmtpServer)) return (false, "SMTP-сервер не задан");
            try
            {
                using var client = new SmtpClient(settings.SmtpServer, settings.UseDefaultPort ? 25 : settings.Port ?? 25) { Timeout = timeoutSec * 1000 };
                if (!string.IsNullOrEmpty(settings.Username)) client.Credentials = new NetworkCredential(settings.Username, settings.Password);
                using var mail = new MailMessage(settings.FromEmail, emailTo, subject, message);
                await client.SendMailAsync(mail);
                return (true, string.Empty);
            }
            catch (Exception ex)
            {
                return (false, ex.Message);
            }
        }
    }
}

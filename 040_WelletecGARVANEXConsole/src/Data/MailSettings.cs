/*
 * Holds SMTP mail settings for the console. The copy constructor and Encrypt produce a form with
 * the password encrypted, leaving the instance they start from unchanged.
 */
using System;

using Welletec.GARVANEX.Common;

using Microsoft.AspNetCore.Components;
using MudBlazor;
using Npgsql;

namespace Welletec.GARVANEX.Console.Data
{
    public class MailSettings
    {
        public string SmtpServer { get; set; } = string.Empty;
        public string Proxy { get; set; } = string.Empty;
        public string Username { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        public string EncryptedPassword { get; set; } = string.Empty;
        public bool UseDefaultPort { get; set; } = true;
        public int? Port { get; set; } = 25;
        public string FromEmail { get; set; } = string.Empty;

        public MailSettings() { }
        public MailSettings(MailSettings source)
        {
            SmtpServer = source.SmtpServer;
            Proxy = source.Proxy;
            Username = source.Username;
            Password = source.Password;
            EncryptedPassword = source.EncryptedPassword;
            Port = source.Port;
            UseDefaultPort = source.UseDefaultPort;
            FromEmail = source.FromEmail;
        }

        /// <summary>
        /// Works on a copy. When a plain password is present, it is encrypted into
        /// EncryptedPassword and the plain text is cleared. When it is empty, the copy keeps
        /// whatever EncryptedPassword the source already had.
        /// </summary>
        public MailSettings Encrypt()
        {
            MailSettings result = new MailSettings(this);
            if (!String.IsNullOrEmpty(result.Password))
            {
                result.EncryptedPassword = Welletec.GARVANEX.Common.Crypt.SimpleCrypt.Encrypt(Password, false);
                result.Password = String.Empty;
            }
            return result;
        }
    }
}

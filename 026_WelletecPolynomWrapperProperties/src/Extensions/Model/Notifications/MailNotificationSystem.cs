/*
 * Sends plain-text e-mail notifications over SMTP with MailKit and MimeKit, and tests the SMTP
 * connection, using settings stored in an IMailNotificationSystemData object that the public
 * properties read and write directly. Notify and TestConnection both first copy every property
 * into a MailNotificationSettings value, so the password is decrypted once and the rest of the
 * work sees one consistent set of values. Notify hands that snapshot to NotifyAsync without
 * awaiting it. NotifyAsync validates the settings, splits recipients into usable and unusable
 * addresses, then connects, authenticates, sends and disconnects, logging its failures rather than
 * returning them. TestConnection does the connect and authenticate steps synchronously and lets
 * exceptions reach the caller.
 */
using Welletec.Polynom.Tools.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Authentication;
using System.Text;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Tools;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;

namespace Welletec.Polynom.Wrapper.Notifications.Extensions.Model
{
    /// <summary> Элемент, описывающий параметры системы оповещения по электронной почте</summary>
    public class MailNotificationSystem : ModelObject, IMailNotificationSystem
    {
        #region Fields

        private readonly INotificationsModelRegistry _registry;

        #endregion

        #region Constructors

        /// <summary> Конструктор</summary>
        /// <param name="data">Данные об элементе</param>
        /// <param name="subscriptionsManager">Менеджер подписки</param>
        /// <param name="registry"></param>
        public MailNotificationSystem(IMailNotificationSystemData data, ISubscriptionsManager subscriptionsManager, INotificationsModelRegistry registry)
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Connects and optionally authenticates synchronously, with no settings validation first,
        /// so a bad host, port or credentials surface as the MailKit exception from Connect or
        /// Authenticate. The finally block requests a disconnect with QUIT whether or not those
        /// steps succeeded.
        /// </summary>
        private void TestConnectionPrivate(MailNotificationSettings settings)
        {
            using (var client = new SmtpClient())
            {
                // SslProtocols.None means no explicit choice: the client keeps its own default
                // protocol set instead of being limited to nothing.
                if (settings.SslProtocols != SslProtocols.None)
                {
                    client.SslProtocols = settings.SslProtocols;
                }
                try
                {
                    // The option conversion runs inside the try, so an unmapped value throws
                    // ArgumentOutOfRangeException here and the finally block still runs.
                    client.Connect(settings.Host, settings.Port, ConvertMailSecureSocketOptionsToMailkit(settings.SecureSocketOptions));

                    // Authentication is attempted only when the server advertised at least one
                    // mechanism. NoAuthentication has no case, so with it the client stays
                    // connected without credentials.
                    if (client.AuthenticationMechanisms.Any())
                    {
                        switch (settings.AuthenticationMechanism)
                        {

                            case MailAuthenticationMechanism.PasswordWithoutProtected:
                                client.Authenticate(settings.Login, settings.Password);
                                break;
                            // CRAM-MD5 answers a server challenge with a keyed hash, so the
                            // password itself is not sent.
                            case MailAuthenticationMechanism.PasswordWithSasl:
                                var passwordProtected = new MailKit.Security.SaslMechanismCramMd5(settings.Login, settings.Password);
                                client.Authenticate(passwordProtected);
                                break;
                        }
                    }

                }
                finally
                {
                    client.DisconnectAsync(true);
                }
            }

        }

        /// <summary>
        /// Declared async void, so the caller regains control at the first await and cannot observe
        /// completion or exceptions. The outer catch turns every exception into a log entry naming
        /// all requested users. The steps run in order: validate, build recipients, stop if there
        /// are none, build the message, then connect, authenticate, send and disconnect.
        /// </summary>
        private async void NotifyAsync(string subject, string body, IList<INotificationOwner> users, MailNotificationSettings settings)
        {
            try
            {
                // A non-null string is the reason the settings are unusable; nothing is sent, and
                // the whole user list is logged with that reason.
                var validateError = ValidateSettings(settings);
                if (!String.IsNullOrEmpty(validateError))
                {
                    Log(validateError, subject, body, users);
                    return;
                }

                // ValidateSettings has already checked that From parses, so Parse is expected to
                // succeed here.
                var emailAddress = MailboxAddress.Parse(settings.From);

                var emailToList = new List<MailboxAddress>();
                var badUserList = new List<INotificationOwner>();
                // Each user lands in exactly one list: an empty address or one MimeKit cannot
                // parse goes to badUserList. With two users where only one has an address, mail
                // goes to that one and the other is logged.
                foreach (var item in users)
                {
                    if (String.IsNullOrEmpty(item.EmailForNotifications))
                    {
                        badUserList.Add(item);
                    }
                    else
                    {
                        if (MailboxAddress.TryParse(item.EmailForNotifications, out var address))
                        {
                            emailToList.Add(address);
                        }
                        else
                        {
                            badUserList.Add(item);
                        }
                    }
                }

                // Unusable addresses are logged once as a group, and the remaining recipients
                // still get the message.
                if (badUserList.Any())
                {
                    Log(StringResources.MailNotificationSystemEmailEmpty, subject, body, badUserList);
                }

                // With no valid recipient, the method stops before opening any connection.
                if (!emailToList.Any())
                    return;

                using (var email = new MimeMessage())
                {
                    email.From.Add(emailAddress);
                    email.To.AddRange(emailToList);
                    email.Subject = subject;

                    // With only TextBody set and no attachments, BodyBuilder yields a single text
                    // part, which the cast below relies on.
                    var textPart = new BodyBuilder() { TextBody = body };

                    email.Body = textPart.ToMessageBody();

                    // None keeps MimeKit's own charset choice. Otherwise the enum value is the
                    // code page number, so Utf8 (65001) becomes Encoding.GetEncoding(65001) and
                    // the text is set again in that encoding.
                    if (settings.BodyEncoding != MailBodyEncoding.None)
                    {
                        ((TextPart)email.Body).SetText(Encoding.GetEncoding((int)settings.BodyEncoding), body);
                    }

                    using (var smtp = new SmtpClient())
                    {
                        if (settings.SslProtocols != SslProtocols.None)
                        {
                            smtp.SslProtocols = settings.SslProtocols;
                        }
                        try
                        {
                            await smtp.ConnectAsync(settings.Host, settings.Port, ConvertMailSecureSocketOptionsToMailkit(settings.SecureSocketOptions));

                            if (smtp.AuthenticationMechanisms.Any())
                            {
                                switch (settings.AuthenticationMechanism)
                                {

                                    case MailAuthenticationMechanism.PasswordWithoutProtected:
                                        await smtp.AuthenticateAsync(settings.Login, settings.Password);
                                        break;
                                    case MailAuthenticationMechanism.PasswordWithSasl:
                                        var passwordProtected = new SaslMechanismCramMd5(settings.Login, settings.Password);
                                        await smtp.AuthenticateAsync(passwordProtected);
                                        break;
                                }
                            }

                            await smtp.SendAsync(email);
                        }
                        finally
                        {
                            // The disconnect is awaited in finally, so QUIT is sent even when
                            // authentication or sending threw; that exception then goes on to the
                            // outer catch.
                            await smtp.DisconnectAsync(true);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log(e.Message, subject, body, users);
            }
        }

        /// <summary>
        /// Returns the message of the first rule that fails, or null when all pass. The checks run
        /// in this order: host, port in 0..65535, sender present, sender parseable, login,
        /// password. Login and password are required for every authentication mechanism, including
        /// NoAuthentication. Example: Port 70000 fails the range check, with 65535 formatted into
        /// the message.
        /// </summary>
        private string ValidateSettings(MailNotificationSettings settings)
        {
            if (String.IsNullOrEmpty(settings.Host))
            {
                return StringResources.MailNotificationSystemHostEmpty;
            }

            if (settings.Port < 0 ||  settings.Port >  ushort.MaxValue)
            {
                return String.Format(StringResources.MailNotificationSystemHostRange, ushort.MaxValue);
            }

            if (String.IsNullOrEmpty(settings.From))
            {
                return StringResources.MailNotificationSystemSenderAddressEmpty;
            }
            
            if (!MailboxAddress.TryParse(settings.From, out var emailAddress))
            {
                return String.Format(StringResources.MailNotificationSystemSenderAddressUnknown, settings.From);
            }

            if (String.IsNullOrEmpty(settings.Login))
            {
                return StringResources.MailNotificationSystemLoginEmpty;
            }

            if (String.IsNullOrEmpty(settings.Password))
            {
                return StringResources.MailNotificationSystemPasswordEmpty;
            }

            return null;
        }

        /// <summary>
        /// Writes one Info entry of four lines: the affected users' display names joined by commas,
        /// then the reason, the subject and the body.
        /// </summary>
        private void Log(string reason, string subject, string body, IEnumerable<INotificationOwner> emailList)
        {
            var stringBuilder = new StringBuilder();

            stringBuilder.AppendLine(String.Format(StringResources.MailNotificationSystemFailedSendEmailToUser, String.Join(",", emailList.Select(item => item.DisplayName))));

            stringBuilder.AppendLine(String.Format(StringResources.MailNotificationSystemReason, reason));

            stringBuilder.AppendLine(String.Format(StringResources.MailNotificationSystemSubject, subject));

            stringBuilder.AppendLine(String.Format(StringResources.MailNotificationSystemBody, body));

            Logger.Current.Info(stringBuilder.ToString());
        }

        /// <summary>
        /// Maps each of the five enum values to the MailKit value of the same name; any other value
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private SecureSocketOptions ConvertMailSecureSocketOptionsToMailkit(MailSecureSocketOptions options)
        {
            switch (options)
            {
                case MailSecureSocketOptions.None:
                    return MailKit.Security.SecureSocketOptions.None;
                case MailSecureSocketOptions.Auto:
                    return MailKit.Security.SecureSocketOptions.Auto;
                case MailSecureSocketOptions.SslOnConnect:
                    return MailKit.Security.SecureSocketOptions.SslOnConnect;
                case MailSecureSocketOptions.StartTls:
                    return MailKit.Security.SecureSocketOptions.StartTls;
                case MailSecureSocketOptions.StartTlsWhenAvailable:
                    return MailKit.Security.SecureSocketOptions.StartTlsWhenAvailable;
                default:
                    throw new ArgumentOutOfRangeException(nameof(options), options, null);
            }
        }

        #endregion

        #region Nested type: MailNotificationSettings

        /// <summary>
        /// Immutable copy of the settings taken when Notify or TestConnection is called. Edits to
        /// the data object during a send in progress do not change the values that send uses.
        /// Password holds the decrypted text.
        /// </summary>
        private struct MailNotificationSettings
        {
            #region Constructors

            public MailNotificationSettings(string host, int port, MailAuthenticationMechanism authenticationMechanism, string login, string password, MailSecureSocketOptions secureSocketOptions, SslProtocols sslProtocols, string from, MailBodyEncoding bodyEncoding)
            {
                Host = host;
                Port = port;
                AuthenticationMechanism = authenticationMechanism;
                Login = login;
                Password = password;
                SecureSocketOptions = secureSocketOptions;
                SslProtocols = sslProtocols;
                From = from;
                BodyEncoding = bodyEncoding;
            }

            #endregion

            #region Properties

            public string Host { get; }

            public int Port { get; }

            public MailAuthenticationMechanism AuthenticationMechanism { get; }

            public string Login { get; }

            public string Password { get; }

            public MailSecureSocketOptions SecureSocketOptions { get; }

            public SslProtocols SslProtocols { get; }

            public string From { get; }

            public MailBodyEncoding BodyEncoding { get; }

            #endregion
        }

        #endregion

        #region Implementation of IStoreable

        /// <summary>
        /// Typed view of the base Data object, which every property below reads and writes.
        /// </summary>
        public IMailNotificationSystemData Data => (IMailNotificationSystemData)base.Data;
        #endregion

        #region Overrides of ModelObject

        /// <summary>
        /// After the base handling, raises PropertyChanged under the same name for each listed data
        /// member; other names get only the base handling.
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);

            switch (memberName)
            {

                case "From":
                    OnPropertyChanged("From");
                    break;
                case "Host":
                    OnPropertyChanged("Host");
                    break;
                case "Login":
                    OnPropertyChanged("Login");
                    break;
                case "Password":
                    OnPropertyChanged("Password");
                    break;
                case "Port":
                    OnPropertyChanged("Port");
                    break;
                case "AuthenticationMechanism":
                    OnPropertyChanged("AuthenticationMechanism");
                    break;
                case "SecureSocketOptions":
                    OnPropertyChanged("SecureSocketOptions");
                    break;
                case "BodyEncoding":
                    OnPropertyChanged("BodyEncoding");
                    break;
                default:
                    break;
            }

        }

        #endregion

        #region Implementation of IMailNotificationSystem

        public string Host
        {
            get => Data.Host;
            set => Data.Host = value;
        }

        public int Port
        {
            get => Data.Port;
            set => Data.Port = value;
        }

        public MailAuthenticationMechanism AuthenticationMechanism
        {
            get => Data.AuthenticationMechanism;
            set => Data.AuthenticationMechanism = value;
        }

        public string Login
        {
            get => Data.Login;
            set => Data.Login = value;
        }

        /// <summary>
        /// The data object stores the password encrypted by CryptographyTools. Null or empty is
        /// stored and returned as is, so an empty password is never encrypted or decrypted.
        /// </summary>
        public string Password
        {
            get => String.IsNullOrEmpty(Data.Password) ? Data.Password : CryptographyTools.DecryptText(Data.Password);
            set => Data.Password = String.IsNullOrEmpty(value) ? value : CryptographyTools.EncryptText(value);
        }

        public MailSecureSocketOptions SecureSocketOptions
        {
            get => Data.SecureSocketOptions;
            set => Data.SecureSocketOptions = value;
        }

        /// <summary>
        /// The data object keeps SslProtocols as an int, which is cast to and from the flags enum
        /// without checking.
        /// </summary>
        public SslProtocols SslProtocols
        {
            get => (SslProtocols) Data.SslProtocols;
            set => Data.SslProtocols = (int) value;
        }

        public MailBodyEncoding BodyEncoding
        {
            get => Data.BodyEncoding;
            set => Data.BodyEncoding = value;
        }

        public string From
        {
            get => Data.From;
            set => Data.From = value;
        }

        /// <summary>
        /// Returns as soon as NotifyAsync reaches its first await; sending and any failure happen
        /// later, and failures go only to the log.
        /// </summary>
        public void Notify(string subject, string body, IList<INotificationOwner> users)
        {
            var settings = new MailNotificationSettings(Host, Port, AuthenticationMechanism, Login, Password, SecureSocketOptions, SslProtocols, From, BodyEncoding);

            NotifyAsync(subject, body, users, settings);
        }

        /// <summary>
        /// Blocks until connect and authentication finish, and lets their exceptions reach the
        /// caller.
        /// </summary>
        public void TestConnection()
        {
            var settings = new MailNotificationSettings(Host, Port, AuthenticationMechanism, Login, Password, SecureSocketOptions, SslProtocols, From, BodyEncoding);
            TestConnectionPrivate(settings);
        }

        #endregion
    }
}

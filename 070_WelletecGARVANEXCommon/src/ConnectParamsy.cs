/*
 * Holds PostgreSQL connection settings, filled from the PostgresServer configuration section,
 * supplied directly by the caller, or copied from another instance. When they are read from
 * configuration, a blank plain Password is replaced by decrypting EncryptedPassword. Encrypt works
 * the other way, setting EncryptedPassword from a non-empty Password.
 */
using Welletec.GARVANEX.Common.Crypt;
using Microsoft.Extensions.Configuration;

namespace Welletec.GARVANEX.Common
{
    public class ConnectParamsy
    {
        private IConfiguration? config;
        public string Host { get; set; } = string.Empty;
        public int? Port { get; set; }
        public string Database { get; set; } = string.Empty;
        public string Username { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        public string EncryptedPassword { get; set; } = string.Empty;

        public ConnectParamsy(IConfiguration _config)
        {
            config = _config;
            Host = config.GetSection("PostgresServer:Host").Value ?? "";
            // A missing Port key becomes 0, not null, and a non-numeric value makes int.Parse
            // throw FormatException.
            Port = int.Parse(config.GetSection("PostgresServer:Port").Value ?? "0");
            Database = config.GetSection("PostgresServer:Database").Value ?? "";
            Username = config.GetSection("PostgresServer:Username").Value ?? "";
            Password = config.GetSection("PostgresServer:Password").Value ?? "";
            EncryptedPassword = config.GetSection("PostgresServer:EncryptedPassword").Value ?? "";
            // The plain password wins: decryption runs only when Password is blank and
            // EncryptedPassword is not, and only the second tuple item returned by Decrypt is
            // kept.
            if (string.IsNullOrWhiteSpace(Password) && !string.IsNullOrWhiteSpace(EncryptedPassword))
            {
                Password = SimpleCrypt.Decrypt(EncryptedPassword, nameof(ConnectParamsy), false).Item2;
            }
        }
        /// <summary>
        /// Leaves EncryptedPassword unchanged when Password is null or empty.
        /// </summary>
        public void Encrypt()
        {
            if (!string.IsNullOrEmpty(Password))
            {
                EncryptedPassword = SimpleCrypt.Encrypt(Password, false);
            }
        }
        public ConnectParamsy(string host, int? port, string database, string username, string password)
        {
            Host = host;
            Password = password;
            Port = port;
            Username = username;
            Database = database;
        }

        /// <summary>
        /// Copies the connection fields but not EncryptedPassword or the configuration; a null
        /// source leaves strings empty and Port null.
        /// </summary>
        public ConnectParamsy(ConnectParamsy likeAs)
        {
            if (likeAs != null)
            {
                Host = likeAs.Host;
                Password = likeAs.Password;
                Port = likeAs.Port;
                Username = likeAs.Username;
                Database = likeAs.Database;
            }
        }
    }

}

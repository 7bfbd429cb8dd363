/*
 * Holds the database connection settings that are read from and written to the PostgresSettings
 * section. The port is kept as an int behind a string Port property, and the password is kept
 * either as plain text or in encrypted form. The value constructors and Get decrypt
 * EncryptedPassword when no plain password is given. Decrypt and Encrypt return converted copies
 * and leave the instance unchanged. Info gives a masked summary for logs.
 */
using System.Text.Json.Serialization;

namespace Welletec.GARVANEX.Common;

public class PostgresSettings
{
    public PostgresSettings()
    {
    }

    /// <summary>
    /// Used whenever the Port text is empty or is not an integer.
    /// </summary>
    public static readonly int DefaultPort = 5432;

    /// <summary>
    /// Decrypts only when Password is blank and EncryptedPassword is not. If decryption fails, the
    /// error is logged and Password keeps the value passed in.
    /// </summary>
    public PostgresSettings(string host, int port, string database
        , string username, string password, string encryptedPassword = "")
    {
        Host = host;
        this.port = port;
        Password = password;
        Username = username;
        Database = database;

        EncryptedPassword = encryptedPassword;
        if (String.IsNullOrWhiteSpace(Password) && !String.IsNullOrWhiteSpace(EncryptedPassword))
        {
            var result = Crypt.SimpleCrypt.Decrypt(EncryptedPassword, "PostgresSettings.ctor");
            if (result.decryptedFlag)
            {
                Password = result.value;
            }
            else
            {
                CommonData.LogError("Не удалось выполнить декодирование пароля в настройках подключения к БД");
            }
        }
    }

    /// <summary>
    /// Same as the int overload, except the port goes through the Port setter: "5433" gives 5433,
    /// while "" or "54a" gives 5432.
    /// </summary>
    public PostgresSettings(string host, string port, string database
        , string username, string password, string encryptedPassword = "")
    {
        Host = host;
        Port = port;
        Password = password;
        Username = username;
        Database = database;

        EncryptedPassword = encryptedPassword;
        if (String.IsNullOrWhiteSpace(Password) && !String.IsNullOrWhiteSpace(EncryptedPassword))
        {
            var result = Crypt.SimpleCrypt.Decrypt(EncryptedPassword, "PostgresSettings.ctor");
            if (result.decryptedFlag)
            {
                Password = result.value;
            }
            else
            {
                CommonData.LogError("Не удалось выполнить декодирование пароля в настройках подключения к БД");
            }
        }
    }

    /// <summary>
    /// Copy skips a null source, so a null argument leaves every property at its default.
    /// </summary>
    public PostgresSettings(PostgresSettings likeAs)
    {
        Copy(likeAs);
    }

    /// <summary>
    /// Does not read the current instance; it builds a new object from the options value, with the
    /// same decryption rule as the string constructor.
    /// </summary>
    public PostgresSettings Get(IWritableOptions<PostgresSettings> postgresOptions)
    {
        return new PostgresSettings(postgresOptions.Value.Host, postgresOptions.Value.Port, postgresOptions.Value.Database
            , postgresOptions.Value.Username, postgresOptions.Value.Password, postgresOptions.Value.EncryptedPassword);
    }

    public void Copy(PostgresSettings likeAs)
    {
        if (likeAs != null)
        {
            Host = likeAs.Host;
            Port = likeAs.Port;
            Username = likeAs.Username;
            Database = likeAs.Database;

            Password = likeAs.Password;
            EncryptedPassword = likeAs.EncryptedPassword;
        }
    }

    public string Host { get; set; } = "127.0.0.1";
    [JsonIgnore]
    public int port { get; set; } = DefaultPort;
    public string Port
    {
        get
        {
            return port.ToString() ?? DefaultPort.ToString();
        }
        set
        {
            if (String.IsNullOrEmpty(value))
            {
                port = DefaultPort;
                return;
            }

            int intValue;
            if (Int32.TryParse(value, out intValue))
            {
                port = intValue;
            }
            else
            {
                port = DefaultPort;
            }
        }
    }

    public string Database { get; set; } = "cds5";
    public string Username { get; set; } = "postgres";
    public string Password { get; set; } = string.Empty;
    public string EncryptedPassword { get; set; } = "";

    /// <summary>
    /// Returns a copy. If decryption fails, the copy keeps the Password it copied from this
    /// instance and the key error is logged.
    /// </summary>
    public PostgresSettings Decrypt()
    {
        PostgresSettings newSettings = new PostgresSettings(this);
        if(!String.IsNullOrEmpty(newSettings.EncryptedPassword))
        {
            var result = Crypt.SimpleCrypt.Decrypt(newSettings.EncryptedPassword, "PostgresSettings.Decrypt", false);
            if (result.decryptedFlag)
                newSettings.Password = result.value;
            else
                CommonData.LogError("Неверный ключ шифрования!!!");
        }
        return newSettings;
    }
    /// <summary>
    /// Returns a copy. An empty Password leaves the existing EncryptedPassword as it is.
    /// </summary>
    public PostgresSettings Encrypt()
    {
        PostgresSettings newSettings = new PostgresSettings(this);
        if (!String.IsNullOrEmpty(newSettings.Password)) 
        {
            newSettings.EncryptedPassword = Crypt.SimpleCrypt.Encrypt(Password, false);
            newSettings.Password = string.Empty;
        }
        return newSettings;
    }
    /// <summary>
    /// Info masks both password fields. FullInfo prints both password fields exactly as stored.
    /// </summary>
    public string Info() => $" DB-Host {Host} DB {Database} Username {Username} Port {Port} Password {(Password.Empty() ? "EMPTY" : "*****")} EncryptedPassword {(EncryptedPassword.Empty() ? "EMPTY" : "*****")}";
    public string FullInfo() => $" DB-Host {Host} DB {Database} Username {Username} Port {Port} Password {(Password.Empty() ? "EMPTY" : Password)} EncryptedPassword {(EncryptedPassword.Empty() ? "EMPTY" : EncryptedPassword)}";
}

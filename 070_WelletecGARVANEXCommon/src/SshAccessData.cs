/*
 * Holds the settings for one SSH connection together with its runtime state. Properties marked
 * JsonIgnore, including the plain Password and the connection flags, are left out of JSON. Only
 * Host, UseRsync, Username, EncryptedPassword and Passphrase are written and read.
 */
using System.Text.Json.Serialization;

namespace Welletec.GARVANEX.Common;

public class SshAccessData
{
    public SshAccessData()
    {
    }


    [JsonIgnore] public bool Linux { get; set; } 

    public string Host { get; set; } = string.Empty;
    public bool UseRsync { get; set; }
    [JsonIgnore] public bool SshKeyChannel { get; set; }
    [JsonIgnore] public bool SshKeyFound { get; set; }
    [JsonIgnore] public bool Broken { get; set; }
    [JsonIgnore] public string SshKeyChannelErrorMessage { get; set; } = "";

    /// <summary>
    /// Requires the plain Password, so an instance freshly read from JSON counts as undefined until
    /// Password is filled, for example by Copy.
    /// </summary>
    public bool Defined() => !Host.Empty() && !Username.Empty() && !Password.Empty();
    
    public string Username { get; set; } = string.Empty;
    [JsonIgnore] public bool Connected { get; set; } 
    
    public string EncryptedPassword { get; set; } = string.Empty;
    [JsonIgnore] public string Password { get; set; } = string.Empty;
    public string Passphrase { get; set; } = string.Empty;
    [JsonIgnore] public string Command { get; set; } = string.Empty;
    [JsonIgnore] public string Output { get; set; } = string.Empty;
    [JsonIgnore] public string Selfname { get; set; } = Environment.UserName;  
    [JsonIgnore] public string Selfhost { get; set; } = Environment.MachineName;
    
    [JsonIgnore] public bool? Validated { get; set; }
    [JsonIgnore] public string HostAddress => Username + "@" + Host;

    /// <summary>
    /// Clears the connection flags but leaves Validated, Command and Output as they are.
    /// </summary>
    public void ResetConnect()
    {
        Connected = false;
        SshKeyChannel = false;
        SshKeyFound = false;
        Broken = false;
        SshKeyChannelErrorMessage = "";
    }

    public virtual SshAccessData Copy()
    {
        // Decrypts into this instance's own Password before copying, so the source changes too; of
        // the runtime flags, only Connected is carried into the copy.
        if (!string.IsNullOrWhiteSpace(EncryptedPassword))
        {
            var z = Crypt.SimpleCrypt.Decrypt(EncryptedPassword, "SshAccessData.Copy", canRaiseException: false);
            Password = z.output;
        }

        return new SshAccessData
        {
            Host = Host,
            Linux = Linux,
            Username = Username,
            EncryptedPassword = EncryptedPassword,
            Password = Password,
            Passphrase = Passphrase,
            UseRsync = UseRsync,
            Connected = Connected,
            Selfname = Selfname,
            Selfhost = Selfhost
        };
    }
}

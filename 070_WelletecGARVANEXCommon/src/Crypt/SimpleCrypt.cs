using System.Security.Cryptography;
using System.Text;

namespace Welletec.GARVANEX.Common.Crypt
{
    /// <summary>
    /// Result of SimpleCrypt.Decrypt: whether the text was decrypted, and the plain text (empty
    /// when it was not). It reads as a (bool, string) pair as well.
    /// </summary>
    public readonly struct DecryptResult
    {
        public bool decryptedFlag { get; }
        public string value { get; }
        public string decryptedString => value;
        public string output => value;
        public bool Item1 => decryptedFlag;
        public string Item2 => value;

        public DecryptResult(bool decrypted, string plain)
        {
            decryptedFlag = decrypted;
            value = plain;
        }

        public void Deconstruct(out bool decrypted, out string plain)
        {
            decrypted = decryptedFlag;
            plain = value;
        }

        public static implicit operator (bool, string)(DecryptResult r) => (r.decryptedFlag, r.value);
    }

    /// <summary>
    /// Encrypts passwords kept in settings files and the database (AES-256, random IV, Base64).
    /// The key of this installation is made once and kept in garvanex.key beside the settings;
    /// texts written before it existed were encrypted with the key derived from KeySeed, which
    /// Decrypt still reads.
    /// </summary>
    public static class SimpleCrypt
    {
        private const byte PreviousMark = 1;
        private const byte InstallationMark = 2;
        private const string KeySeed = "Welletec.GARVANEX.Common.SimpleCrypt";
        private static readonly object _lock = new();
        private static byte[]? _installationKey;

        private static byte[] PreviousKey => SHA256.HashData(Encoding.UTF8.GetBytes(KeySeed));

        /// <summary>Where the installation key is kept: beside the settings file, else beside the program.</summary>
        public static string KeyPath
        {
            get
            {
                string dir = string.IsNullOrEmpty(CommonData.ConfigPath) ? "" : Path.GetDirectoryName(CommonData.ConfigPath) ?? "";
                return Path.Combine(string.IsNullOrEmpty(dir) ? AppContext.BaseDirectory : dir, "garvanex.key");
            }
        }

        /// <summary>
        /// Loads the installation key, making and saving it when there is none. True when the
        /// installation key is in use; false when it could be neither read nor saved.
        /// </summary>
        public static bool GetKeys()
        {
            lock (_lock)
            {
                if (_installationKey != null) return true;
                string path = KeyPath;
                try
                {
                    if (File.Exists(path))
                    {
                        var key = Convert.FromBase64String(File.ReadAllText(path).Trim());
                        if (key.Length == 32)
                        {
                            _installationKey = key;
                            return true;
                        }
                    }
                    var created = RandomNumberGenerator.GetBytes(32);
                    File.WriteAllText(path, Convert.ToBase64String(created));
                    _installationKey = created;
                    return true;
                }
                catch (Exception ex)
                {
                    CommonData.LogError($"SimpleCrypt.GetKeys: ключ {path} недоступен: {ex.Message}");
                    return false;
                }
            }
        }

        /// <summary>
        /// Encrypts the text. previousKey writes it with the key older installations read; an
        /// installation whose key cannot be made also uses that key.
        /// </summary>
        public static string Encrypt(string? text, bool previousKey = false)
        {
            bool installation = !previousKey && GetKeys();
            using var aes = Aes.Create();
            aes.Key = installation ? _installationKey! : PreviousKey;
            aes.GenerateIV();
            var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text ?? ""), aes.IV);
            var packed = new byte[1 + aes.IV.Length + cipher.Length];
            packed[0] = installation ? InstallationMark : PreviousMark;
            aes.IV.CopyTo(packed, 1);
            cipher.CopyTo(packed, 1 + aes.IV.Length);
            return Convert.ToBase64String(packed);
        }

        /// <summary>
        /// Decrypts a text made by Encrypt with either key. A text that is not one gives false and
        /// an empty string; with canRaiseException the failure is logged as an error naming source.
        /// </summary>
        public static DecryptResult Decrypt(string? encrypted, string source = "", bool canRaiseException = true)
        {
            try
            {
                var packed = Convert.FromBase64String(encrypted ?? "");
                if (packed.Length < 17 + 16 || (packed[0] != PreviousMark && packed[0] != InstallationMark))
                    throw new CryptographicException("неизвестный формат");
                if (packed[0] == InstallationMark && !GetKeys())
                    throw new CryptographicException("нет ключа установки");
                using var aes = Aes.Create();
                aes.Key = packed[0] == InstallationMark ? _installationKey! : PreviousKey;
                var plain = aes.DecryptCbc(packed.AsSpan(17), packed.AsSpan(1, 16));
                return new DecryptResult(true, Encoding.UTF8.GetString(plain));
            }
            catch (Exception ex)
            {
                if (canRaiseException)
                    CommonData.LogError($"SimpleCrypt.Decrypt ({source}): {ex.Message}");
                return new DecryptResult(false, "");
            }
        }
    }
}

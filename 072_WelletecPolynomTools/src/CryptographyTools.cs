/*
 * Encrypts strings to bytes or Base64 text with AES, and reverses this, using a key derived from a
 * password. The key comes from PasswordDeriveBytes (SHA1 with a fixed ASCII salt), and the IV is a
 * fixed ASCII string. Encrypt and Decrypt must repeat exactly the same setup, or the data cannot
 * be read back. The one-argument overloads fall back to PasswordCryptography. The *Text overloads
 * wrap the byte methods with Base64, which is the form AuthorizationInfo stores.
 */
namespace Welletec.Polynom.Tools
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    #region Usings

    #endregion

    /// <summary>
    /// Utility used to encrypt and decrypt strings.
    /// http://www.codeproject.com/Tips/481948/Csharp-AES-Encryption-and-Decryption-of-Strings.
    /// </summary>
    public static class CryptographyTools
    {
        #region Fields

        /// <summary>
        /// Пароль для расшифровки.
        /// </summary>
        public static readonly string PasswordCryptography = "PASSWORD_PLACEHOLDER";

        /// <summary>
        /// This constant string is used as the initialization vector. It must be 16 ASCII characters long.
        /// </summary>
        private static readonly string InitVector = "IV_PLACEHOLDER16";

        /// <summary>
        /// This constant is used to determine the keysize of the encryption algorithm in bits. We divide this by 8 within the code below to get the equivalent number of bytes
        /// </summary>
        private static readonly int KeySize = 256;

        /// <summary>
        /// This constant string is used as a "salt" value for the PasswordDeriveBytes function calls.
        /// </summary>
        private static readonly string SaltValue = "SALT_PLACEHOLDER";

        #endregion


        #region Public members

        /// <summary>
        /// Расшифровать буфер.
        /// </summary>
        /// <param name="decryptBytes">Расшифровываемый буфер.</param>
        /// <returns>Расшифрованный буфер.</returns>
        public static string Decrypt(
            byte[] decryptBytes)
        {
            // Uses the class-wide PasswordCryptography, so the data can only be read if it was
            // encrypted with the one-argument Encrypt or EncryptText.
            return Decrypt(decryptBytes, PasswordCryptography);
        }

        /// <summary>
        /// Расшифровать буфер.
        /// </summary>
        /// <param name="decryptBytes">Расшифровываемый буфер.</param>
        /// <param name="password">Пароль использующийся для шифрования.</param>
        /// <returns>Расшифрованный буфер.</returns>
        public static string Decrypt(
            byte[] decryptBytes,
            string password)
        {
            // An empty array is rejected the same way as null, with ArgumentNullException rather
            // than ArgumentException.
            if ((decryptBytes == null) || (decryptBytes.Length == 0))
            {
                throw new ArgumentNullException(nameof(decryptBytes));
            }

            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentNullException(nameof(password));
            }

            string result;
            // Aes.Create uses its default CBC mode and PKCS7 padding. Encrypt relies on the same
            // defaults, so changing either side alone breaks round trips.
            using (var symmetricAlgorithm = Aes.Create())
            {
                var initVectorBytes = Encoding.ASCII.GetBytes(InitVector);
                var saltValueBytes = Encoding.ASCII.GetBytes(SaltValue);

                // The password plus the salt bytes feed the SHA1-based derivation, and the first
                // bytes it returns become the key. Any change to the salt, the hash name or the
                // byte count changes the key for all data already stored.
                var passwordDeriveBytes = new PasswordDeriveBytes(password, saltValueBytes);
                passwordDeriveBytes.HashName = "SHA1";
                // KeySize / 8 = 256 / 8 = 32 bytes, which selects AES-256.
                symmetricAlgorithm.Key = passwordDeriveBytes.GetBytes(KeySize / 8);
                // The ASCII InitVector must give exactly 16 bytes, the AES block size, or
                // assigning IV throws.
                symmetricAlgorithm.IV = initVectorBytes;

                var symmetricDecryptor = symmetricAlgorithm.CreateDecryptor(symmetricAlgorithm.Key, symmetricAlgorithm.IV);
                using (var memoryStream = new MemoryStream(decryptBytes))
                {
                    using (var cryptoStream = new CryptoStream(memoryStream, symmetricDecryptor, CryptoStreamMode.Read))
                    {
                        using (var streamReader = new StreamReader(cryptoStream))
                        {
                            // The reader finds the text encoding from the decrypted bytes. A wrong
                            // password or damaged data usually surfaces here as a
                            // CryptographicException during padding removal, which this method
                            // does not catch.
                            result = streamReader.ReadToEnd();
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Зашифровать текст.
        /// </summary>
        /// <param name="text">Текст.</param>
        /// <returns>Зашифрованный буфер.</returns>
        public static byte[] Encrypt(
            string text)
        {
            return Encrypt(text, PasswordCryptography);
        }

        /// <summary>
        /// Зашифровать текст.
        /// </summary>
        /// <param name="text">Текст.</param>
        /// <param name="password">Пароль.</param>
        /// <returns>Зашифрованный буфер.</returns>
        public static byte[] Encrypt(
            string text,
            string password)
        {
            // Empty text is rejected, so callers that may hold an empty value must check first, as
            // AuthorizationInfo's password setter does.
            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentNullException(nameof(text));
            }

            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentNullException(nameof(password));
            }

            byte[] result;
            // The setup from here down to the IV must stay identical to the one in Decrypt.
            using (var symmetricAlgorithm = Aes.Create())
            {
                var initVectorBytes = Encoding.ASCII.GetBytes(InitVector);
                var saltValueBytes = Encoding.ASCII.GetBytes(SaltValue);
                var passwordDeriveBytes = new PasswordDeriveBytes(password, saltValueBytes);
                passwordDeriveBytes.HashName = "SHA1";

                symmetricAlgorithm.Key = passwordDeriveBytes.GetBytes(KeySize / 8);
                symmetricAlgorithm.IV = initVectorBytes;

                var symmetricEncryptor = symmetricAlgorithm.CreateEncryptor(symmetricAlgorithm.Key, symmetricAlgorithm.IV);
                using (var memoryStream = new MemoryStream())
                {
                    using (var cryptoStream = new CryptoStream(memoryStream, symmetricEncryptor, CryptoStreamMode.Write))
                    {
                        using (var streamWriter = new StreamWriter(cryptoStream))
                        {
                            // StreamWriter encodes the text as UTF-8 before it reaches the
                            // encryptor.
                            streamWriter.Write(text);
                        }

                        // ToArray must run only after the writer's using block ends. Disposing the
                        // writer also disposes the CryptoStream, which writes the final padded
                        // block. Reading the buffer earlier would return ciphertext missing that
                        // block.
                        result = memoryStream.ToArray();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Шифрование.
        /// </summary>
        /// <param name="encryptText">Шифруемый текст.</param>
        /// <param name="encryptionPassword">Пароль.</param>
        /// <returns>Зашифрованный пароль.</returns>
        public static string EncryptText(
            string encryptText,
            string encryptionPassword)
        {
            // Base64 turns the cipher bytes into text that can be kept in string fields and
            // compared by value.
            return Convert.ToBase64String(Encrypt(encryptText, encryptionPassword));
        }

        /// <summary>
        /// Зашифровать текст.
        /// </summary>
        /// <param name="encryptText">Текст.</param>
        /// <returns>Зашифрованный текст.</returns>
        public static string EncryptText(
            string encryptText)
        {
            return EncryptText(encryptText, PasswordCryptography);
        }

        /// <summary>
        /// Дешифрование.
        /// </summary>
        /// <param name="decryptText">Дешифруемый текст.</param>
        /// <param name="encryptionPassword">Пароль.</param>
        /// <returns>Расшифрованный пароль.</returns>
        public static string DecryptText(
            string decryptText,
            string encryptionPassword)
        {
            // A string that is not valid Base64 throws FormatException before any decryption is
            // tried.
            return Decrypt(Convert.FromBase64String(decryptText), encryptionPassword);
        }

        /// <summary>
        /// Расшифровать пароль.
        /// </summary>
        /// <param name="decryptText">Пароль.</param>
        /// <returns>Расшифрованный пароль.</returns>
        public static string DecryptText(
            string decryptText)
        {
            return DecryptText(decryptText, PasswordCryptography);
        }

        #endregion
    }
}

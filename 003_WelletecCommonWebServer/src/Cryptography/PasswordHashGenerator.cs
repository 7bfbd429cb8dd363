/*
 * Produces password hashes in the server's current format: PBKDF2-HMAC-SHA256 with one
 * application-wide salt, 10,000 iterations and 32 bytes, encoded as Base64. FigureOut accepts a
 * stored hash in the current format, in the Loodsman format, or in a Polynom format described by
 * the user's PasswordData. Whichever of these matches, it returns the current-format hash of the
 * supplied password; otherwise it returns an empty string.
 */
using System;

using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Repositories.DataModels;
using System.Text.Json;
using Microsoft.Extensions.Logging;
using System.Text;
using Microsoft.AspNetCore.Cryptography.KeyDerivation;
using System.Security.Cryptography;

namespace Welletec.Common.Web.Server.Cryptography
{
    internal static class PasswordHashGenerator
    {
        /// <summary>
        /// The same salt bytes are used for every call, so equal passwords always give equal
        /// hashes; FigureOut relies on this to recognise current-format hashes by plain string
        /// comparison.
        /// </summary>
        private static readonly byte[] _Salt = Encoding.UTF8.GetBytes("<PASSWORD_HASH_SALT>");

        public static string Create(string password)
        {
            // 32 derived bytes encode to a 44-character Base64 string.
            var hash = KeyDerivation.Pbkdf2(password, _Salt, KeyDerivationPrf.HMACSHA256, 10000, 32);
            return Convert.ToBase64String(hash);
        }

        public static string CreateRandom()
        {
            // The password actually hashed is the 24-character Base64 text of 16 random bytes, so
            // the result has the normal hash format but comes from no chosen password.
            var salt = new byte[16];
            RandomNumberGenerator.Fill(salt);
            return PasswordHashGenerator.Create(Convert.ToBase64String(salt));
        }

        /// <summary>
        /// Определить какой хэш пароля содержится в базе данных, и вернуть новый хэш.
        /// </summary>
        /// <param name="password">Пароль.</param>
        /// <param name="user">Пользователь.</param>
        /// <returns>Новый хэш. Пустая строка, если не удалось определить, какой алгоритм хэширования используется в базе данных.</returns>
        public static string FigureOut(string password, User user, ILogger logger)
        {
            // Without a stored hash, no verifier is tried.
            if (string.IsNullOrEmpty(user.Password))
            {
                return string.Empty;
            }

            var newHash = Create(password);
            if (newHash == user.Password)
            {
                return newHash;
            }

            try
            {
                // The Loodsman verifier decodes the stored value as Base64; if that or its binary
                // read throws, the catch below returns empty and the Polynom check is never
                // reached.
                if (Loodsman.PasswordVerificator.Verify(password, user.Password))
                {
                    return newHash;
                }

                // Polynom formats need PasswordData JSON giving the algorithm and salt, so without
                // it there is nothing left to try.
                if (string.IsNullOrEmpty(user.PasswordData))
                {
                    return string.Empty;
                }

                var passwordData = JsonSerializer.Deserialize<PasswordDataDto>(user.PasswordData);
                if (passwordData is null)
                {
                    return string.Empty;
                }

                if (Polynom.PasswordVerificator.Verify(password, user.Password, passwordData))
                {
                    return newHash;
                }

                return string.Empty;
            }
            catch (Exception ex)
            {
                // Any failure during the legacy checks is treated as no match.
                logger.LogError(ex, "Не удалось сформировать хэш пароля:");
                return string.Empty;
            }
        }
    }
}

/*
 * Hashes passwords with PBKDF2 (HMAC-SHA256, 10000 iterations, 32-byte output) using one constant
 * salt for every password, so the same password always yields the same Base64 string. Verify
 * relies on this by recomputing the hash and comparing the text.
 */
using System;
using System.Text;

using Welletec.Polynom.Web.Api.Core.Interfaces;

using Microsoft.AspNetCore.Cryptography.KeyDerivation;

namespace Welletec.Polynom.Web.Api.Identity.Services;

/// <summary>
/// Сервис формирования хеша пароля.
/// </summary>
public class PasswordHashGenerator : IPasswordHashGenerator
{
    #region Свойства

    /// <summary>
    /// Ключ соли.
    /// </summary>
    public string Salt => "PASSWORD_SALT_PLACEHOLDER";

    #endregion

    #region Методы

    /// <summary>
    /// Вычисление хеша пароля.
    /// </summary>
    /// <param name="password">Пароль как строка.</param>
    /// <returns>Хеш пароля.</returns>
    public string CreatePasswordHash(string password)
    {
        var saltBytes = Encoding.UTF8.GetBytes(Salt);
        // 256 / 8 gives 32 bytes of derived key, which Base64-encodes to 44 characters.
        return Convert.ToBase64String(KeyDerivation.Pbkdf2(password, saltBytes,
            KeyDerivationPrf.HMACSHA256, 10000, 256 / 8));
    }

    /// <summary>
    /// Проверка пароля.
    /// </summary>
    /// <param name="password">Пароль пользователя для проверки.</param>
    /// <param name="passwordHash">Хеш пароля для сравнения.</param>
    /// <returns>Совпадает ли пароль с его хешем.</returns>
    public bool Verify(string password, string passwordHash)
    {
        // A null or empty password or stored hash is always rejected and never hashed.
        if (string.IsNullOrEmpty(password) || string.IsNullOrEmpty(passwordHash))
        { return false; }

        return string.Equals(CreatePasswordHash(password), passwordHash);
    }


    #endregion
}

/*
 * Derives password hashes with PBKDF2 (HMAC-SHA256, 10000 iterations, one salt shared by all
 * users) and returns them as Base64 text. It also decides whether a typed password matches a
 * user's stored hash. FigureOut tries three checks in order: a direct compare with a freshly
 * derived hash, then PasswordVerificator on the stored value, then the Polynom verifier using the
 * JSON in PasswordData. On any success it returns the freshly derived hash. A mismatch, missing
 * data or any exception all give an empty string, and exceptions are logged rather than thrown.
 */
using Microsoft.AspNetCore.Cryptography.KeyDerivation;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

using Welletec.Common.Web.Repositories.DataModels;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Server.Loodsman;

namespace Welletec.Common.Web.Server;

/// <summary>
/// Генератор хэшей паролей.
/// </summary>
internal static class PasswordHashGenerator
{

	#region external fields

	/// <summary>
	/// Значение, используемое для формирования хэша пароля.
	/// </summary>
	private static readonly byte[] _Salt = Encoding.UTF8.GetBytes("PLACEHOLDER_SALT");

	#endregion

	#region external methods

	/// <summary>
	/// Генерация хэша пароля.
	/// </summary>
	/// <param name="password">Строка с паролем.</param>
	/// <returns>Хэш пароля.</returns>
	public static string Create(
		string password)
	{
		// The output is 256 / 8 = 32 bytes, which is 44 Base64 characters. Because the salt is
		// shared, the same password always yields the same string, and this is what lets FigureOut
		// match by plain string equality.
		return Convert.ToBase64String(KeyDerivation.Pbkdf2(
			password,
			_Salt,
			KeyDerivationPrf.HMACSHA256,
			10000,
			256 / 8));
	} // Create(string)

	/// <summary>
	/// Генерация рандомного хэша пароля.
	/// </summary>
	/// <returns>Хэш пароля.</returns>
	public static string CreateRandom()
	{
		// Sixteen random bytes are Base64-encoded and used as the password, so the result has the
		// same form as a real hash but no usable password stands behind it.
		var bytes = new byte[128 / 8];
		RandomNumberGenerator.Fill(bytes);
		return Create(Convert.ToBase64String(bytes));
	} // CreateRandom()

	/// <summary>
	/// Формирует хэш пароля, используя допустимые алгоритмы.
	/// </summary>
	/// <param name="password">Пароль.</param>
	/// <param name="user">Учетная запись.</param>
	/// <param name="logger">Logger.</param>
	/// <returns>Возвращает хэш пароля. Если не совпадает ни одним
	/// из допустимых методов, то возвращается пустая строка.</returns>
	public static string FigureOut(
		string password,
		User user,
		ILogger<AuthenticationController> logger)
	{
		// With no stored hash there is nothing to match against, so this returns before any key
		// derivation is done.
		if (string.IsNullOrEmpty(user.Password))
			return string.Empty;

		// The result is computed before the other checks and is the value returned on every kind
		// of success.
		var hash = Create(password);
		if (hash == user.Password)
			return hash;

		try
		{
			// Проверяем пароль поддеревом, в котором 
			// пароли стали хэшироваться по новому алгоритму.
			if (PasswordVerificator.Verify(password, user.Password))
				return hash;

			// Если пароль пустой или не был обработан новым алгоритмом,
			// значит он обрабатывается старым алгоритмом.
			if (string.IsNullOrEmpty(user.PasswordData))
				return string.Empty;

			// Malformed JSON throws here; the catch below turns that into an empty result, the
			// same as a mismatch.
			var passwordData = JsonSerializer.Deserialize<PasswordDataDto>(user.PasswordData);
			if (passwordData is null)
				return string.Empty;

			var isVerified = Polynom.PasswordVerificator.Verify(
				password,
				user.Password,
				passwordData);
			if (isVerified)
				return hash;

			return string.Empty;
		}
		catch (Exception exception)
		{
			// Errors from either verifier or from deserialization end here, so callers cannot tell
			// a failure from a wrong password.
			logger.LogError(exception, $"Не удалось сформировать хэш пароля:");
			return string.Empty;
		} // try
	}

	#endregion

} // class PasswordHashGenerator

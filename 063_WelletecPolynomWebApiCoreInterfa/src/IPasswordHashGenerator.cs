namespace Welletec.Polynom.Web.Api.Core.Interfaces;

/// <summary>
/// Сервис работы с хэшем пароля
/// </summary>
public interface IPasswordHashGenerator
{
    /// <summary>
    /// Создает HASH для заданного пароля
    /// </summary>
    /// <param name="password">Пароль</param>
    /// <returns>HASH пароля</returns>
    string CreatePasswordHash(string password);

    /// <summary>
    /// Сверяет переданный пароль и сохраненный HASH
    /// </summary>
    /// <param name="password">Пароль для сверки</param>
    /// <param name="passwordHash">Сверяемый HASH</param>
    /// <returns>Если совпадают true, else false</returns>
    bool Verify(string password, string passwordHash);
}

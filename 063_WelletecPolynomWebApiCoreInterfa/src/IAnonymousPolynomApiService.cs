namespace Welletec.Polynom.Web.Api.Core.Interfaces;

/// <summary>
/// Сервис для работы с сервером (в том числе для интеграции в CoreApi)
/// </summary>
public interface IAnonymousPolynomApiService
{
        /// <summary>
    /// Получить объект для работы с API
    /// </summary>
    /// <returns>Объект для работы с API</returns>
    IAnonymousPolynomApi GetApi(string storageName);
}

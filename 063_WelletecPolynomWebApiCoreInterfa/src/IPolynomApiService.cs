namespace Welletec.Polynom.Web.Api.Core.Interfaces;

/// <summary>
/// Сервис для работы с сервером (в том числе для интеграции в CoreApi)
/// </summary>
public interface IPolynomApiService
{
    /// <summary>
    /// Кол-во экземпляров IPolynomApi
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Проверка наличия пула с данным ключем
    /// </summary>
    /// <param name="sessionId">Ключ в пуле</param>
    /// <returns>True, если в пул содержит ключ, иначе - false</returns>
    bool Contains(string sessionId);

    /// <summary>
    /// Попытка получить экземпляр IPolynomApi по ключу из пула
    /// </summary>
    /// <param name="sessionId">Ключ для получения экземпляра</param>
    /// <param name="api">IPolynomApi из пула</param>
    /// <returns>True - операция прошла успешно, false - проблфемы при работе с пулом</returns>
    bool TryGet(string sessionId, out IPolynomApi api);

    /// <summary>
    /// Создание экземпляра IPolynomApi
    /// </summary>
    /// <param name="sessionId">Название соединения</param>
    /// <returns>Сессия на сервере</returns>
    IPolynomApi Create(string sessionId = null);

    /// <summary>
    /// Очистка пула
    /// </summary>
    void Clear();

    /// <summary>
    /// Очистка неактивных сессии
    /// </summary>
    void Clean();

    /// <summary>
    /// Удалить соединение по ключу
    /// </summary>
    /// <param name="sessionId">Id сессии</param>
    bool Remove(string sessionId);
}

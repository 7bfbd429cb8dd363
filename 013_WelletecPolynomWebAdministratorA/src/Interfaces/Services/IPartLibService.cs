namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Services;

/// <summary>
/// Интерфейс с методами чтения и сохранения библиотеки компонентов
/// </summary>
public interface IPartLibService
{
    /// <summary>
    /// Метод проверки существования библиотек компонентов
    /// </summary>
    /// <param name="sessionId">Id сессии</param>
    /// <param name="cancellationToken">Токен отмены асинхронной задачи</param>
    public Task ExistsPathAsync(string sessionId, CancellationToken cancellationToken);
    
    /// <summary>
    /// Метод получения списка библиотек компонентов
    /// </summary>
    /// <param name="cancellationToken">Токен отмены асинхронной задачи</param>
    public Task<List<string>> GetAllAsync(CancellationToken cancellationToken);

    /// <summary>
    /// Метод получения каталога библиотек компонентов
    /// </summary>
    /// <param name="sessionId">Id сессии</param>
    /// <param name="cancellationToken">Токен отмены асинхронной задачи</param>
    public Task<string> GetPathAsync(string sessionId, CancellationToken cancellationToken);

    /// <summary>
    /// Метод создания библиотеки компонентов
    /// </summary>
    /// <param name="sessionId">Id сессии</param>
    /// <param name="name">Название библиотеки компонентов</param>
    /// <param name="cancellationToken">Токен отмены асинхронной задачи</param>
    public Task CreateAsync(string sessionId, string name, CancellationToken cancellationToken);
    
    /// <summary>
    /// Метод подключения библиотеки компонентов
    /// </summary>
    /// <param name="sessionId">Id сессии</param>
    /// <param name="name">Имя библиотеки</param>
    /// <param name="cancellationToken">Токен отмены асинхронной задачи</param>
    public Task ConnectAsync(string sessionId, string name, CancellationToken cancellationToken);

    /// <summary>
    /// Метод отключения библиотеки компонентов
    /// </summary>
    /// <param name="sessionId">Id сессии</param>
    /// <param name="cancellationToken">Токен отмены асинхронной задачи</param>
    public Task DisconnectAsync(string sessionId, CancellationToken cancellationToken);
}

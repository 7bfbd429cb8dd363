using System.Threading.Tasks;

namespace Welletec.Polynom.Web.Api.Core.Interfaces;

/// <summary>
/// Интерфейс главного шаблон Hub
/// </summary>
public interface IPolynomApiEventsHub
{
    /// <summary>
    /// Проверка подключения клиента
    /// </summary>
    /// <param name="connectionId">Id подключения</param>
    Task CheckClientActive(string connectionId);

    /// <summary>
    /// Изменение прогресса поиска
    /// </summary>
    /// <param name="info">Информации по прогрессу поиска</param>
    Task SearchPrepareProgress(ProgressData info);

    /// <summary>
    /// Изменение прогресса подготовки экспорта
    /// </summary>
    /// <param name="info">Информации по прогрессу экспорта</param>
    Task ExportPrepareProgress(ProgressData info);
    
    /// <summary>
    /// Сообщение о прогрессе фоновой задачи
    /// </summary>
    /// <param name="message">Сообщение нового стартуса фоновой задачи</param>
    Task BackgroundTaskProgress(string message);
        
    /// <summary>
    /// Закрытие сессии
    /// </summary>
    Task SessionClosed(string connectionId);
        
    /// <summary>
    /// Ошибка сессии
    /// </summary>
    /// <param name="errorMessage">Сообщение об ошибке</param>
    Task SessionFaulted(string connectionId, string errorMessage = null);
}

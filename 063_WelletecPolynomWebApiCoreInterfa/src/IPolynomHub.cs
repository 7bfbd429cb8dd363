using System.Threading.Tasks;

namespace Welletec.Polynom.Web.Api.Core.Interfaces;

/// <summary>
/// Интерфейс главного шаблон Hub
/// </summary>
public interface IPolynomHub
{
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
    /// Проверка подключения на сервере
    /// </summary>
    Task CheckClientActive();

    /// <summary>
    /// Проверка удаления сессии
    /// </summary>
    Task CheckSessionActive();
        
    /// <summary>
    /// Закрытие сессии
    /// </summary>
    Task SessionClosed();
        
    /// <summary>
    /// Ошибка сессии
    /// </summary>
    /// <param name="message">Сообщение об ошибке</param>
    Task SessionFaulted(string message = null);
}

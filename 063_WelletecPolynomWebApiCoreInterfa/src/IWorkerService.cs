using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces;

namespace Welletec.Polynom.Web.Api.Core.Interfaces;

/// <summary>
/// Интерфейс сервиса воркера
/// </summary>
public interface IWorkerService
{
    /// <summary>
    /// Запуск фоновой задачи на воркере
    /// </summary>
    /// <param name="job">Задача</param>
    /// <returns>интерфейс созданного воркера</returns>
    IWorker StartJob(IJob job);
}

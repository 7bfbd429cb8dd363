using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Collections.Generic;

namespace Welletec.Polynom.Web.Api.Core.Interfaces;

/// <summary>
/// Интерфейс сервиса фоновых задач для core
/// </summary>
public interface IBackgroundTaskService
{
    /// <summary>
    /// Список фоновых задач для текущего api
    /// </summary>
    List<IBackgroundTask> BackgroundTasks { get; }

    /// <summary>
    /// Добавление права на reference
    /// </summary>
    /// <param name="structureItem">Источник права</param>
    /// <param name="accessSubject">Субьект права</param>
    /// <param name="polynomApiEventsHub">Информация для отправки сообщения в SignalRHub</param>
    IJob AddRightForReference(IIdentifiableObject structureItem, IIdentifiableObject accessSubject, IPolynomApiEventsHub polynomApiEventsHub);

    /// <summary>
    /// Удаление права на reference
    /// </summary>
    /// <param name="structureItem">Источник права</param>
    /// <param name="accessSubject">Субьект права</param>
    /// <param name="polynomApiEventsHub">Информация для отправки сообщения в SignalRHub</param>
    IJob RemoveRightForReference(IIdentifiableObject structureItem, IIdentifiableObject accessSubject, IPolynomApiEventsHub polynomApiEventsHub);
      
    /// <summary>
    /// Подписка на изменения объекта структуры
    /// </summary>
    /// <param name="structureItem">Объект структуры на который подписываемся</param>
    /// <param name="polynomApiEventsHub">Информация для отправки сообщения в SignalRHub</param>
    IJob SubscribeOnStructureItem(IIdentifiableObject structureItem, IPolynomApiEventsHub polynomApiEventsHub);

    /// <summary>
    /// Запуск фоновой задачи
    /// </summary>
    /// <returns>фоновая задача</returns>
    IBackgroundTask StartJob(IJob job);
}

using Welletec.Polynom.Web.Api.Data.BackgroundTask;
using System;

namespace Welletec.Polynom.Web.Api.Core.Interfaces
{
  /// <summary>
  /// Фоновая задача
  /// </summary>
  public interface IBackgroundTask : IWorker, IDisposable
  {
    /// <summary>
    /// Получить имя
    /// </summary>
    string GetName();
    /// <summary>
    /// Получить статус фоновой задачи
    /// </summary>
    BackgroundTaskStatus GetStatus();

    /// <summary>
    /// Identifies this task; the interface gives no other per-instance key besides the name from
    /// GetName.
    /// </summary>
    Guid Id { get; }

  }
}

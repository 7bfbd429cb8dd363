using Welletec.Polynom.Web.Api.Data.BackgroundTask;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Polynom.Web.Api.Core.Interfaces
{
  /// <summary>
  /// Задание (с возможностью перемещения в очередь заданий)
  /// Используется, когда необходимо передать в BackgroundQueue одновременно и логику и управление
  /// </summary>
  public interface IJob : IProgress<ProgressInfo>, IDisposable
  {
    /// <summary>
    /// Статус Занят
    /// </summary>
    bool IsBusy { get; }
    /// <summary>
    ///  Событие, возникающее при изменениии прогресса 
    /// </summary>
    event EventHandler<ProgressInfo> ProgressChanged;

    /// <summary>
    /// Выполнить
    /// </summary>
    /// <returns>Состояние завершения </returns>
    JobState Run(CancellationToken token);

    ///<inheritdoc cref="Run(CancellationToken)"/>
    Task<JobState> RunAsync(CancellationToken token);

    /// <summary>
    /// Получить имя фоновой задачи
    /// </summary>
    string BackgroundTaskName { get; }

    /// <summary>
    /// Получить статус фоновой задачи
    /// </summary>
    BackgroundTaskStatus BackgroundTaskStatus { get; }
  }
}

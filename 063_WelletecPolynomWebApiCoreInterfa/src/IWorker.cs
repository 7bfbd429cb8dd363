using System;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Polynom.Web.Api.Core.Interfaces
{
  /// <summary>
  /// Интерфейс обработки задания
  /// </summary>
  public interface IWorker : IDisposable
  {
    /// <summary>
    /// Занят
    /// </summary>
    bool IsBusy { get; }
    /// <summary>
    /// Обрабатывает задания в фоновождом режиме
    /// </summary>
    JobState Start();

    /// <inheritdoc cref="Start()" />
    Task<JobState> StartAsync();

    /// <summary>
    /// Отменяет задание
    /// </summary>
    void Cancel();

    /// <summary>
    /// Ожидать завершения
    /// </summary>
    /// <param name="cancellationToken">Отмена ожидания, если это необходимо </param>
    void Wait(CancellationToken cancellationToken = default);
  }
}

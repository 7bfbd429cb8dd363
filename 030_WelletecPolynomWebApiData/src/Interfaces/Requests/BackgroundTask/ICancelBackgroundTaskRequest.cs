using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.BackgroundTask;

/// <summary>
/// Запрос на отмену фоновой задачи.
/// </summary>
public interface ICancelBackgroundTaskRequest : IWebApiRequest
{
    /// <summary>
    /// Идентификатор фоновой задачи.
    /// </summary>
    Guid BackgroundTaskId { get; set; }
}

using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.BackgroundTask;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.BackgroundTask;

/// <summary>
/// Запрос на отмену фоновой задачи.
/// </summary>
public class CancelBackgroundTaskRequest : WebApiRequest, ICancelBackgroundTaskRequest
{
    public Guid BackgroundTaskId { get; set; }
}

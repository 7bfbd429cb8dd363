
namespace Welletec.Polynom.Web.Api.Data.BackgroundTask;

/// <summary>
/// Информация о фоновом задании
/// </summary>
public class BackgroundTaskInfo
{
    /// <summary>
    /// Values are fixed at construction; a status change requires a new instance.
    /// </summary>
    public BackgroundTaskInfo(Guid id, string name, BackgroundTaskStatus status)
    {
        Id = id;
        Name = name;
        Status = status;
    }

    /// <summary>
    /// ИД задания
    /// </summary>
    public Guid Id { get; }

    /// <summary>
    /// Имя задания
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Статус задания 
    /// </summary>
    public BackgroundTaskStatus Status { get; }
}

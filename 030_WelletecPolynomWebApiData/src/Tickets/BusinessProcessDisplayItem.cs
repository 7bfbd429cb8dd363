using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Security;

namespace Welletec.Polynom.Web.Api.Data.Tickets;

/// <summary>
/// Представляет шаг бизнес-процесса.
/// </summary>
public class BusinessProcessDisplayItem : IdentifiableObject
{
    /// <summary>
    /// Назначенный пользователь.
    /// </summary>
    public User? CurrentAccountableUser { get; set; }
    /// <summary>
    /// Можно ли менять назначенного.
    /// </summary>
    public bool CanSetCurrentAccountableUser { get; set; }
    /// <summary>
    /// Характер работ.
    /// </summary>
    public string? NatureOfWork { get; set; }
    /// <summary>
    /// Название шага.
    /// </summary>
    public string? TaskName { get; set; }
    /// <summary>
    /// Завершен ли шаг.
    /// </summary>
    public bool IsCompleted { get; set; }
    /// <summary>
    /// Дата завершения.
    /// </summary>
    public DateTime? DateOfCompletion { get; set; }
    /// <summary>
    /// Список пользователей, которым можно делегировать задание.
    /// </summary>
    public List<User>? AvailableAccountableUsers { get; set; }

    /// <summary>
    /// Tells the client whether this step may be deleted. AvailableAccountableUsers can be null,
    /// which is separate from an empty list, and DateOfCompletion can be null, so a completed step
    /// may still have no date.
    /// </summary>
    public bool CanDelete { get; set; }
}

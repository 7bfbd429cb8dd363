using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Response;

namespace Welletec.Polynom.Web.Api.Data.Tickets;

/// <summary>
/// Комментарий
/// </summary>
public class TicketMessage : IdentifiableObject
{
    /// <summary>
    /// Доступно ли редактирование
    /// </summary>
    public bool CanEdit { get; set; }
    /// <summary>
    /// Родительский объект, содержащий данное сообщение. Задание или комментарий
    /// </summary>
    public IdentifiableObject? Owner { get; set; }

    /// <summary>
    /// Заголовок (тема) комментария
    /// </summary>
    public string? Header { get; set; }

    /// <summary>
    /// Основная часть комментария
    /// </summary>
    public string? Body { get; set; }

    /// <summary>
    /// Тип комментария
    /// </summary>
    public TicketMessageType MessageType { get; set; }
    
    /// <summary>
    /// Является ли комментарий отредактированным
    /// </summary>
    public bool IsEdited { get; set; }

    /// <summary>
    /// Автор
    /// </summary>
    public UserBaseInfo? Author { get; set; }

    /// <summary>
    /// Дата создания
    /// </summary>
    public DateTime DateOfCreation { get; set; }

    /// <summary>
    /// Подчиненные задания (только для заданий)
    /// </summary>
    public List<TicketMessage>? Messages { get; set; }
}

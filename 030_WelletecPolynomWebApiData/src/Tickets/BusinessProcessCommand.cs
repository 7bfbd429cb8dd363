using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Data.Tickets;

/// <summary>
/// A command a user can run on a business-process step; the two flags say whether running it needs
/// a comment and whether it needs a change of assignee.
/// </summary>
public class BusinessProcessCommand : NamedObject
{
    /// <summary>
    /// Код иконки
    /// </summary>
    public int IconCode { get; set; }
    /// <summary>
    /// Нужен ли комментарий
    /// </summary>
    public bool IsUserCommentNeeded { get; set; }
    /// <summary>
    /// Доступна ли смена назначенного
    /// </summary>
    public bool IsUserChangeNeeded { get; set; }
}

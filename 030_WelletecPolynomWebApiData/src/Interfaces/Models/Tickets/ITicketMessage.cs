using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Models.Tickets;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Tickets;

/// <summary>
/// Интерфейс История обсуждения заявки
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(TicketMessage))]
public interface ITicketMessage : IAccessControlObject
{
    /// <summary>
    /// Указывает возможно ли редактирование сообщения
    /// </summary>
    /// <value>
    /// <see langword="true"/> - редактирование доступно;<br/>
    /// <see langword="false"/> - редактирование недоступно.
    /// </value>
    bool CanEdit { get; set; }

    /// <summary>
    /// Объект, сообщением которого является данное
    /// </summary>
    IIdentifiableObject Owner { get; set; }
    
    /// <summary>
    /// Название сообщения (только для сообщений типа заметки)
    /// </summary>
    string? Header { get; set; }
    
    /// <summary>
    /// Сообщение
    /// </summary>
    string Body { get; set; }

    /// <summary>
    /// Тип сообщения
    /// </summary>
    TicketMessageType MessageType { get; set; }

    /// <summary>
    /// Факт изменения сообщения
    /// </summary>
    bool IsEdited { get; set; }

    /// <summary>
    /// Автор комментария
    /// </summary>
    IUserBaseInfo Author { get; set; }

    /// <summary>
    /// Дата создания комментария
    /// </summary>
    DateTime DateOfCreation { get; set; }
    
    /// <summary>
    /// История сообщений
    /// </summary>
    List<ITicketMessage> Messages { get; set; }
}

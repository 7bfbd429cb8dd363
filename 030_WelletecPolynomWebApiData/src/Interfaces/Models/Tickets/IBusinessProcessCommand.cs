using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Tickets;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Tickets;

/// <summary>
/// Only BusinessProcessCommand is registered for polymorphic JSON; other command types fall back to
/// base interface serialization.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(BusinessProcessCommand))]
public interface IBusinessProcessCommand : INamedObject, IHaveIcon
{
    /// <summary>
    /// Указывает на необходимость для пользователя вводить комментарий к действию перед переходом с одного этапа на другой
    /// </summary>
    bool IsUserCommentNeeded { get; set; }

    /// <summary>
    /// Указывает на необходимость для пользователя дополнить свойства заявки перед переходом
    /// </summary>
    bool IsUserChangeNeeded { get; set; }
}

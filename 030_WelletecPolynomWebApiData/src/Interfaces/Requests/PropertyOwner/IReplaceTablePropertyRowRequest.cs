using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.PropertyOwner;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyOwner;

/// <summary>
/// Запрос на перемещение строки в табличном свойстве
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(ReplaceTablePropertyRowRequest))]
public interface IReplaceTablePropertyRowRequest: IRemoveTablePropertyRowRequest
{
    /// <summary>
    /// Новая позиция для строки в табличном свойства
    /// </summary>
    int NewPosition { get; set; }
}

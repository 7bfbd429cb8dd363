using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.PropertyOwner;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyOwner;

/// <summary>
/// Запрос на удаление родительских эталонов
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(RemoveManyOwnConceptsRequest))]
public interface IRemoveManyOwnConceptsRequest : IWebApiRequest, IRemoveManyRequest
{
    /// <summary>
    /// Владелец свойства
    /// </summary>
    IIdentifiableObject Owner { get; set; }
}

using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Requests.PropertyOwner;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyOwner;

/// <summary>
/// Запрос на проверку реализации эталонов владельцем
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(RealizesRequest))]
public interface IRealizesRequest : IWebApiRequest
{
    /// <summary>
    /// Владелец
    /// </summary>
    IIdentifiableObject Owner { get; set; }
    
    /// <summary>
    /// Эталоны
    /// </summary>
    List<IConceptIdentifier> Concepts { get; set; }
}

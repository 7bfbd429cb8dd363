using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Assortment;

/// <summary>
/// Запрос на связывание сортамента с материалами.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.Assortment.LinkMaterialsRequest))]
public interface ILinkMaterialsRequest : IWebApiRequest
{
    /// <summary>
    /// Сортамент.
    /// </summary>
    IIdentifiableObject Assortment { get; set; }

    /// <summary>
    /// Материалы.
    /// </summary>
    List<IIdentifiableObject> Materials { get; set; }

    /// <summary>
    /// Стандарт/Технические условия.
    /// </summary>
    IIdentifiableObject StandardSpecificationsDocument { get; set; }
}

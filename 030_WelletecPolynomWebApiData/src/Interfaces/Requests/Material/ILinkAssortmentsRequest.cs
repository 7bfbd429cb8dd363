using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.Material;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Material;

/// <summary>
/// Запрос на создание связи материалов с сортаментами.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(LinkAssortmentsRequest))]
public interface ILinkAssortmentsRequest : IWebApiRequest
{
    /// <summary>
    /// Идентификатор материала, к которому должен добавить документ определенных сортаментов.
    /// </summary>
    IIdentifiableObject Material { get; set; }

    /// <summary>
    /// Список идентификаторов документов сортаментов для добавления к материалу.
    /// </summary>
    List<IIdentifiableObject> Assortments { get; set; }

    /// <summary>
    /// Идентификатор документа с базовыми спецификациями. Если не указано, документ подбирается автоматически.
    /// </summary>
    IIdentifiableObject? StandardSpecificationsDocument { get; set; }
}

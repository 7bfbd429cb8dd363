using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.LinkInstance;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.LinkInstance;

/// <summary>
/// Запрос на связь материалов с документом по ранее загруженным табличным элементам.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(LinkMaterialsAssortmentsRequest))]
public interface ILinkMaterialsAssortmentsRequest : ILinkElementsRequest
{
    /// <summary>
    /// Идентификатор связываемого с материалами документа.
    /// </summary>
    IIdentifiableObject Document { get; set; }
}

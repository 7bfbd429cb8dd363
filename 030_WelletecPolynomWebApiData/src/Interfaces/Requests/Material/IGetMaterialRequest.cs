using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Material;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Material;

/// <summary>
/// Запрос на получение списка идентификаторов и значений свойств материалов.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(GetMaterialRequest))]
public interface IGetMaterialRequest : IWebApiRequest
{
    /// <summary>
    /// Идентификатор сортамента, для которого нужно получить список идентификаторов и значений свойств материалов.
    /// </summary>
    IIdentifiableObject Assortment { get; set; }

    /// <summary>
    /// Строка фильтрации, если не указана строка фильтрации, то в результирующую выборку попадут все доступные материалы.
    /// </summary>
    string? FilterString { get; set; }
}

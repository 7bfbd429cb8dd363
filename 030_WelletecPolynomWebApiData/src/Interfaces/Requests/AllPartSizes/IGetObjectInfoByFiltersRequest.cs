using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.AllPartSizes;

/// <summary>
/// Запрос на получение информации об объекте по фильтрам.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.AllPartSizes.GetObjectInfoByFiltersRequest))]
public interface IGetObjectInfoByFiltersRequest
{
    /// <summary>
    /// Идентификатор группы элементов.
    /// </summary>
    IIdentifiableObject ElementGroup { get; set; }

    /// <summary>
    /// Таблицы.
    /// </summary>
    List<IGetTestFilterValuesRequest> Tables { get; set; }
}

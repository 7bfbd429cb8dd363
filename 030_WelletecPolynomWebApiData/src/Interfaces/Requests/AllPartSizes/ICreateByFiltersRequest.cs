using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.AllPartSizes;

/// <summary>
/// Запрос на создание сортамента по фильтрам.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.AllPartSizes.CreateByFiltersRequest))]
public interface ICreateByFiltersRequest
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

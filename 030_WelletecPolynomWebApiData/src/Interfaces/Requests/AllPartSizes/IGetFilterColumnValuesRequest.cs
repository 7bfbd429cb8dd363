using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.AllPartSizes;

/// <summary>
/// Запрос на получение значений фильтра по столбцам.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.AllPartSizes.GetFilterColumnValuesRequest))]
public interface IGetFilterColumnValuesRequest
{
    /// <summary>
    /// Идентификатор группы элементов.
    /// </summary>
    IIdentifiableObject ElementGroup { get; set; }

    /// <summary>
    /// Столбцы.
    /// </summary>
    List<IGetTestFilterValuesRequest> Tables { get; set; }
}

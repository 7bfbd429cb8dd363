using Welletec.Polynom.Web.Api.Data.Interfaces.Models.AllPartSizes;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.AllPartSizes;

/// <summary>
/// Запрос на получение значений фильтров.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.AllPartSizes.GetTestFilterValuesRequest))]
public interface IGetTestFilterValuesRequest
{
    /// <summary>
    /// Код таблицы.
    /// </summary>
    string TableAbsoluteCode { get; set; }

    /// <summary>
    /// Информация о фильтрах таблицы.
    /// </summary>
    List<ITableFilter> Filters { get; set; }
}

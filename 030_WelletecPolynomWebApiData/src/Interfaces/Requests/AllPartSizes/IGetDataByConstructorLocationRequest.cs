using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.AllPartSizes;

/// <summary>
/// Запрос на получение данных по ссылке на элемент сортамента.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.AllPartSizes.GetDataByConstructorLocationRequest))]
public interface IGetDataByConstructorLocationRequest
{
    /// <summary>
    /// Ссылка на данные в элементе сортамента.
    /// </summary>
    string Location { get; set; }
}

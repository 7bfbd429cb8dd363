using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.PropertyOwner;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyOwner;


/// <summary>
/// Запрос на удаление строки из табличного свойства
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(RemoveTablePropertyRowRequest))]
public interface IRemoveTablePropertyRowRequest : IAddTablePropertyRowRequest
{
    /// <summary>
    /// Выбранная строка таблицы
    /// </summary>
    int TargetRow { get; set; }
}

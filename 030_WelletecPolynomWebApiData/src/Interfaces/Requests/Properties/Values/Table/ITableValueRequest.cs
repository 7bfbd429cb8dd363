using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.Properties.Values.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values.Table;


/// <summary>
/// Запрос с табличным значением свойственного объекта
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(TableValueRequest))]
public interface ITableValueRequest : IWebApiRequest
{
    /// <summary>
    /// Заголовки столбцов таблицы
    /// </summary>
    List<IIdentifiableObject> Columns { get; set; }
    
    /// <summary>
    /// Строки таблицы
    /// </summary>
    List<ITablePropertyRowRequest> Rows { get; set; }
} 

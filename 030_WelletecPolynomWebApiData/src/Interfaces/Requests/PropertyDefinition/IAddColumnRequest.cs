using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.PropertyDefinition;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyDefinition;
/// <summary>
/// Добавить колонку в свойство
/// </summary>

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(AddColumnRequest))] 
public interface IAddColumnRequest : IWebApiRequest
{
    /// <summary>
    /// Определение свойства
    /// </summary>
    IIdentifiableObject Identifier { get; set; }
    
    /// <summary>
    /// Колонка
    /// </summary>
    IIdentifiableObject ColumnIdentifier { get; set; }
}

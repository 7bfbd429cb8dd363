using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.PropertyDefinition;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyDefinition;

/// <summary>
/// Запрос на удаление варианта из свойства
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(RemoveItemRequest))]
public interface IRemoveItemRequest : IWebApiRequest
{
    /// <summary>
    /// Id of Property Definition
    /// </summary>
    IIdentifiableObject Identifier { get; set; }
    
    /// <summary>
    /// String Value of Property Value Item
    /// </summary>
    string? StringValue { get; set; }
    
    /// <summary>
    /// Integer Value of Property Value Item
    /// </summary>
    int? IntegerValue { get; set; }
    
    /// <summary>
    /// Float Value of Property Value Item
    /// </summary>
    double? DoubleValue { get; set; }
    
    /// <summary>
    /// Bool Value of Property Value Item
    /// </summary>
    bool? BoolValue { get; set; }
}

using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.PropertyDefinition;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyDefinition;


/// <summary>
/// Запрос для обновления определения свойства
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(UpdatePropertyDefinitionRequest))]
public interface IUpdatePropertyDefinitionRequest : IUpdateRequest, IIdentifierRequest
{
    /// <summary>
    /// Наименование определения свойства
    /// </summary>
    string? Name { get; set; }

    /// <summary>
    /// Тип свойства
    /// </summary>
    PropertyType? Type { get; set; }

    /// <summary>
    /// Описание
    /// </summary>
    string? Description { get; set; }

    /// <summary>
    /// Код определения свойства
    /// </summary>
    string? Code { get; set; }

    /// <summary>
    /// Единица измерения
    /// </summary>
    int? MeasureEntityId { get; set; }
}

using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.PropertyDefinition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyDefinition;

/// <summary>
/// Запрос для создания определения свойства
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(CreatePropertyDefinitionRequest))]
public interface ICreatePropertyDefinitionRequest : IWebApiRequest
{
    /// <summary>
    /// Тип объекта
    /// </summary>
    IdentifiableObjectType TypeId { get; set; }

    /// <summary>
    /// Наименование определения свойства
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// Описание
    /// </summary>
    string? Description { get; set; }

    /// <summary>
    /// Код определения свойства
    /// </summary>
    string Code { get; set; }

    /// <summary>
    /// Единица измерения
    /// </summary>
    int? MeasureEntityId { get; set; }
    
    /// <summary>
    /// Id группы в которой будет создано определение. 
    /// </summary>
    int GroupId { get; set; }
}

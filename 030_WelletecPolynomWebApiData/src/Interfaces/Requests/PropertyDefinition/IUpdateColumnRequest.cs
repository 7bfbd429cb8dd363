using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Requests.PropertyDefinition;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyDefinition;

/// <summary>
/// Запрос для обновления определения колонки
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(UpdateColumnRequest))]
public interface IUpdateColumnRequest : IWebApiRequest
{
    /// <summary>
    /// Id of Property Definition
    /// </summary>
    IIdentifiableObject Identifier { get; set; }

    /// <summary>
    /// Column Entity to update
    /// </summary>
    IIdentifiableObject ColumnIdentifier { get; set; }

    /// <summary>
    /// Наименование колонки в таблице
    /// </summary>
    Optional<string> NameInTable { get; set; }

    /// <summary>
    /// Значения/варианты или единица измерения свойства
    /// </summary>
    Optional<IAblePropertyValues> Values { get; set; }

    /// <summary>
    /// Признак значения по умолчанию, если значение пустое
    /// </summary>
    Optional<bool> IsDefaultIfEmpty { get; set; }
    
    /// <summary>
    /// Признак обязательности
    /// </summary>
    Optional<bool> IsMandatory { get; set; }

    /// <summary>
    /// Признак уникальности
    /// </summary>
    Optional<bool> IsUnique { get; set; }
    
    /// <summary>
    /// Признак уникальности в таблице
    /// </summary>
    Optional<bool> IsUniqueInTable { get; set; }

    /// <summary>
    /// Является ли это свойство динамическим
    /// </summary>
    Optional<bool> IsDynamic { get; set; }
    
    /// <summary>
    /// Признак индексируемости
    /// </summary>
    Optional<bool> IsIndexable { get; set; }
    
    /// <summary>
    /// Признак скрытости
    /// </summary>
    Optional<bool> IsHidden { get; set; }
    
    /// <summary>
    /// Признак доступности только для чтения
    /// </summary>
    Optional<bool> IsReadOnly { get; set; }
}

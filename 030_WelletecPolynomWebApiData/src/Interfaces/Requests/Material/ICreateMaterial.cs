using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.Material;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Material;

/// <summary>
/// Запрос на добавление нового материала.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(CreateMaterial))]
public interface ICreateMaterial : IWebApiRequest
{
    /// <summary>
    /// Сортамент материала.
    /// </summary>
    IIdentifiableObject? Assortment { get; set; }

    /// <summary>
    /// Группа материалов.
    /// </summary>
    IIdentifiableObject? MaterialGroup { get; set; }

    /// <summary>
    /// Документ с материалом.
    /// </summary>
    IIdentifiableObject? MaterialDocument { get; set; }

    /// <summary>
    /// Документ со стандартными спецификациями.
    /// </summary>
    IIdentifiableObject? StandardSpecificationsDocument { get; set; }

    /// <summary>
    /// Список собственных концепций материала. 
    /// Без учета наследуемых из группы материалов и других концепций.
    /// </summary>
    List<IIdentifiableObject>? AddedOwnConcepts { get; set; }

    /// <summary>
    /// Список свойств для установки.
    /// </summary>
    List<IPropertyValueItem>? Properties { get; set; }

    /// <summary>
    /// Запрос для добавления или изменения выборок значений свойств.
    /// </summary>
    IAblePropertyValuesRequest? PropertyValues { get; set; }
}

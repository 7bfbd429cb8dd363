using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Assortment;

/// <summary>
/// Запрос на создание сортамента.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.Assortment.CreateAssortmentRequest))]
public interface ICreateAssortmentRequest : IWebApiRequest
{
    /// <summary>
    /// Материал.
    /// </summary>
    IIdentifiableObject Material { get; set; }

    /// <summary>
    /// Идентификатор группы сортамента.
    /// </summary>
    IIdentifiableObject AssortmentGroup { get; set; }

    /// <summary>
    /// Классификатор.
    /// </summary>
    IIdentifiableObject AssortmentDocument { get; set; }

    /// <summary>
    /// Стандарт/Технические условия.
    /// </summary>
    IIdentifiableObject StandardSpecificationsDocument { get; set; }

    /// <summary>
    /// Дополнительные объекты.
    /// </summary>
    List<IIdentifiableObject> AddedOwnConcepts { get; set; }

    /// <summary>
    /// Свойства.
    /// </summary>
    List<IPropertyValueItem> Properties { get; set; }

    /// <summary>
    /// Свойства без рт.
    /// </summary>
    IAblePropertyValuesRequest PropertyValues { get; set; }
}

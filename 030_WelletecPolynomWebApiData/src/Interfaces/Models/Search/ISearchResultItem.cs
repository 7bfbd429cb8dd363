using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;


namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;

/// <summary>
/// Интерфейс, описывающий элемент результата поиска, предназначен для передачи от сервера клиенту и обратно
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Search.SearchResultItem))]
public interface ISearchResultItem : IClassifiableObject, IHaveIcon, IHaveApplicability
{
    /// <summary>
    /// Результат поиска по конкретному запросу для данного объекта
    /// </summary>
    List<ISearchResultItem>? InnerObjects { get; set; }

    /// <summary>
    /// Значение максимального совпадающего с условием по свойству поиска
    /// </summary>
    string? PropertyValue { get; set; }

    /// <summary>
    /// Наименование максимального совпадающего с условием по свойству поиска
    /// </summary>
    string? PropertyName { get; set; }
}

using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Models.TreeView;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;

/// <summary>
/// Интерфейс элемента фильтра, который связан с НСИ
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(ClassificationTreeFilterItem))]
public interface IClassificationTreeFilterItem
{
    /// <summary>
    /// Объем данных связанный с классификацией
    /// </summary>
    IScopeData Scope { get; set; }

    /// <summary>
    /// Экземпляр раздела, с которым работает пользователь
    /// </summary>
    IClassificationObject Instance { get; set; }

    /// <summary>
    /// Указывает был ли выбран объект для использования в фильтре
    /// </summary>
    /// <value>
    /// <see langword="true"/> - объект был выбран;<br/>
    /// <see langword="false"/> - объект не был выбран.
    /// </value>
    bool Selected { get; set; }
}

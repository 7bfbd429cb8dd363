using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.TreeView;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;

/// <summary>
/// Интерфейс область видимости
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(ScopeData))]
public interface IScopeData
{
    /// <summary>
    /// Идентификатор
    /// </summary>
    /// <value>
    /// Если значение не установлено - <see cref="Optional{T}.HasValue"/> = <see langword="false"/>;
    /// иначе, если значение = null - выбраны все объекты раздела.
    /// </value>
    Optional<IIdentifiableObject?> Identifier { get; set; }

    /// <summary>
    /// Расположение
    /// </summary>
    /// <value>
    /// Если значение не установлено - <see cref="Optional{T}.HasValue"/> = <see langword="false"/>;
    /// иначе, если значение = null - объект находится в корне.
    /// </value>
    Optional<string?> Location { get; set; }
}

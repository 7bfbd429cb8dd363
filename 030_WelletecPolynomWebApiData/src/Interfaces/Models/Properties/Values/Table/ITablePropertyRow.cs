using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Table;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values.Table;

/// <summary>
/// Registers TablePropertyRow; unknown subtypes fall back to the base type.
/// </summary>
[JsonDerivedType(typeof(TablePropertyRow))]
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
public interface ITablePropertyRow : IAccessControlObject
{
    /// <summary>
    /// Владелец строки (&lt; <see cref="TablePropertyDefinition"/>)
    /// </summary>
    IIdentifiableObject? Owner { get; set; }
    /// <summary>
    /// Значение владельца. По сути нужно для ссылок на свойства - они являются 
    /// владельцами своих собственных табличных свойств, но ссылаются на аналогичные Definition - у
    /// оригинальных свойств, поэтому нужен также отдельное поле для ссылки на Value owner
    /// </summary>
    IIdentifiableObject? OwningValue { get; set; }
    /// <summary>
    /// Значения колонок строки
    /// </summary>
    List<IIdentifiableObject>? CellValues { get; set; }
    /// <summary>
    /// Позиция в таблице
    /// </summary>
    int Position { get; set; }
}

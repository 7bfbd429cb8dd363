/*
 * Boolean-enumeration property value: instead of a raw bool, it holds a reference to an
 * IEnumBoolItem from the definition's enum items, or null.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

/// <inheritdoc cref="IEnumBoolPropertyValue"/>
public class EnumBoolPropertyValue : PropertyValue, IEnumBoolPropertyValue
{
    /// <summary>
    /// Конструктор.
    /// </summary>
    public EnumBoolPropertyValue()
    {
        // The EnumBool tag is distinct from the Boolean tag used by BooleanPropertyValue, so
        // readers can tell the two kinds apart.
        Type = PropertyType.EnumBool;
    }

    /// <inheritdoc cref="IEnumBoolPropertyValue.Value"/>
    public IEnumBoolItem? Value { get; set; }
}

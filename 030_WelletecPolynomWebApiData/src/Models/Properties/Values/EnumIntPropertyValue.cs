/*
 * Integer-enumeration property value: Value references one IEnumIntItem from the definition's enum
 * items, or is null, and the constructor sets the kind tag.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

/// <inheritdoc cref="IEnumIntPropertyValue"/>
public class EnumIntPropertyValue : PropertyValue, IEnumIntPropertyValue
{
    /// <summary>
    /// Конструктор.
    /// </summary>
    public EnumIntPropertyValue()
    {
        // It is tagged EnumInt, and the other typed enum kinds differ from it only in item type
        // and tag.
        Type = PropertyType.EnumInt;
    }

    /// <inheritdoc cref="IEnumIntPropertyValue.Value"/>
    public IEnumIntItem? Value { get; set; }
}

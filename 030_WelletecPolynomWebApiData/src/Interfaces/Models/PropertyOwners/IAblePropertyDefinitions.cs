/*
 * Groups property definitions by kind, with one typed list per kind and eighteen lists in all. The
 * IRefCollection base exposes them as one collection of IPropertyDefinition. Because the lists are
 * typed, a definition can only be placed in the list of its own kind. Code that walks definitions
 * of every kind has to visit each list in turn. AblePropertyDefinitions is the concrete type used
 * for JSON.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Table;
using Welletec.Polynom.Web.Api.Data.Models;
using Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;

[JsonDerivedType(typeof(AblePropertyDefinitions))]
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
public interface IAblePropertyDefinitions : IRefCollection<IPropertyDefinition>
{
    /// <summary>
    /// These lists follow the same kinds in the same order as those in IAblePropertyValues. A kind
    /// added here therefore has a counterpart list to add there.
    /// </summary>
    List<IDoublePropertyDefinition> DoubleProperties { get; set; }
    List<IStringPropertyDefinition> StringProperties { get; set; }
    List<IBooleanPropertyDefinition> BooleanProperties { get; set; }
    List<IColorPropertyDefinition> ColorProperties { get; set; }
    List<IOpticPropertyDefinition> OpticProperties { get; set; }
    List<IDateTimePropertyDefinition> DateTimeProperties { get; set; }
    List<IImagePropertyDefinition> ImageProperties { get; set; }
    List<IRtfPropertyDefinition> RtfProperties { get; set; }
    List<IEnumPropertyDefinition> EnumProperties { get; set; }
    List<ISetPropertyDefinition> SetProperties { get; set; }
    List<IIntegerPropertyDefinition> IntegerProperties { get; set; }
    List<IBinaryPropertyDefinition> BinaryProperties { get; set; }
    List<IGuidPropertyDefinition> GuidProperties { get; set; }
    List<IEnumBoolPropertyDefinition> EnumBoolProperties { get; set; }
    List<IEnumDoublePropertyDefinition> EnumDoubleProperties { get; set; }
    List<IEnumIntPropertyDefinition> EnumIntProperties { get; set; }
    List<IEnumStringPropertyDefinition> EnumStringProperties { get; set; }
    /// <summary>
    /// Table definitions pair with ITablePropertyValue, whose payload nests columns and rows.
    /// </summary>
    List<ITablePropertyDefinition> TableProperties { get; set; }
}

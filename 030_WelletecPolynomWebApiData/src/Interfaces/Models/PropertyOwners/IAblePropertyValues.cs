/*
 * Groups property values by kind into eighteen typed lists, each wrapped in Optional. The lists
 * mirror IAblePropertyDefinitions kind for kind. The IRefCollection base also exposes the values
 * as one collection of IPropertyValue. AddNullValue and Count are the only operations declared,
 * and their behaviour is left to implementations such as AblePropertyValues.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values.Table;
using Welletec.Polynom.Web.Api.Data.Models;
using Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;

[JsonDerivedType(typeof(AblePropertyValues))]
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
public interface IAblePropertyValues : IRefCollection<IPropertyValue>
{
    /// <summary>
    /// Unlike the plain lists in IAblePropertyDefinitions, each list here is wrapped in Optional,
    /// so every reader must go through that wrapper to reach the values.
    /// </summary>
    Optional<List<IDoublePropertyValue>> DoubleProperties { get; set; }
    Optional<List<IStringPropertyValue>> StringProperties { get; set; }
    Optional<List<IBooleanPropertyValue>> BooleanProperties { get; set; }
    Optional<List<IColorPropertyValue>> ColorProperties { get; set; }
    Optional<List<IOpticPropertyValue>> OpticProperties { get; set; }
    Optional<List<IDateTimePropertyValue>> DateTimeProperties { get; set; }
    Optional<List<IImagePropertyValue>> ImageProperties { get; set; }
    Optional<List<IRtfPropertyValue>> RtfProperties { get; set; }
    Optional<List<IEnumPropertyValue>> EnumProperties { get; set; }
    Optional<List<ISetPropertyValue>> SetProperties { get; set; }
    Optional<List<IIntegerPropertyValue>> IntegerProperties { get; set; }
    Optional<List<IBinaryPropertyValue>> BinaryProperties { get; set; }
    Optional<List<IGuidPropertyValue>> GuidProperties { get; set; }
    Optional<List<IEnumBoolPropertyValue>> EnumBoolProperties { get; set; }
    Optional<List<IEnumDoublePropertyValue>> EnumDoubleProperties { get; set; }
    Optional<List<IEnumIntPropertyValue>> EnumIntProperties { get; set; }
    Optional<List<IEnumStringPropertyValue>> EnumStringProperties { get; set; }
    Optional<List<ITablePropertyValue>> TableProperties { get; set; }

    /// <summary>
    /// Takes the kind as a separate PropertyType argument next to the definition reference. The
    /// reference is typed only as IIdentifiableObject.
    /// </summary>
    void AddNullValue(PropertyType type, IIdentifiableObject propertyDefinition);

    /// <summary>
    /// Declared as a method, so an implementation may compute the result across the typed lists on
    /// each call.
    /// </summary>
    int Count();
}

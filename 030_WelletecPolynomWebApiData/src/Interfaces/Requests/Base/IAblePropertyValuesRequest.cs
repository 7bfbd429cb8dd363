/*
 * Describes a request that carries property values grouped by value kind: eighteen separate lists,
 * from double and string through the enum variants to table, each wrapped in Optional and each
 * holding that kind's own request type from the Properties.Values namespace.
 * ICreateAssortmentRequest carries one in its PropertyValues. System.Text.Json binds the interface
 * to AblePropertyValuesRequest. An unregistered implementation is serialized through this
 * interface's members instead of failing.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

/// <summary>
/// Запрос значений свойств без ркм.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.Base.AblePropertyValuesRequest))]
public interface IAblePropertyValuesRequest : IWebApiRequest
{
    /// <summary>
    /// Each kind has its own list because each list holds a different element request type, so a
    /// value cannot be placed in another kind's list.
    /// </summary>
    Optional<List<IDoublePropertyValueRequest>> DoubleProperties { get; set; }

    Optional<List<IStringPropertyValueRequest>> StringProperties { get; set; }

    Optional<List<IBooleanPropertyValueRequest>> BooleanProperties { get; set; }

    Optional<List<IColorPropertyValueRequest>> ColorProperties { get; set; }

    Optional<List<IOpticPropertyValueRequest>> OpticProperties { get; set; }

    Optional<List<IDateTimePropertyValueRequest>> DateTimeProperties { get; set; }

    Optional<List<IImagePropertyValueRequest>> ImageProperties { get; set; }

    Optional<List<IRtfPropertyValueRequest>> RtfProperties { get; set; }

    /// <summary>
    /// Plain enum values get their own list, apart from the four typed enum lists below for bool,
    /// double, int and string values.
    /// </summary>
    Optional<List<IEnumPropertyValueRequest>> EnumProperties { get; set; }

    Optional<List<ISetPropertyValueRequest>> SetProperties { get; set; }

    Optional<List<IIntegerPropertyValueRequest>> IntegerProperties { get; set; }

    Optional<List<IBinaryPropertyValueRequest>> BinaryProperties { get; set; }

    Optional<List<IGuidPropertyValueRequest>> GuidProperties { get; set; }

    Optional<List<IEnumBoolPropertyValueRequest>> EnumBoolProperties { get; set; }

    Optional<List<IEnumDoublePropertyValueRequest>> EnumDoubleProperties { get; set; }

    Optional<List<IEnumIntPropertyValueRequest>> EnumIntProperties { get; set; }

    Optional<List<IEnumStringPropertyValueRequest>> EnumStringProperties { get; set; }

    /// <summary>
    /// Table-valued properties are the last of the eighteen kinds.
    /// </summary>
    Optional<List<ITablePropertyValueRequest>> TableProperties { get; set; }
}

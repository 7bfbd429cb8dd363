/*
 * Collects property values into one list per data type and rejects repeated identifiers. Add
 * checks a shared identifier set first, then routes the value by its DataType into the matching
 * typed list, creating that list if a caller had set it to null; Clear empties the set and every
 * list, and Count sums the list sizes. Because the lists have public setters, anything placed in
 * them directly bypasses the identifier set, so duplicate checks only cover values that went
 * through Add.
 */
#region using

using System;
using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Definition;
using Welletec.Polynom.Web.Api.Data.ValueData;

#endregion

namespace Welletec.Polynom.Web.Api.Data.PropertyContainer;

/// <summary>
/// The primary constructor takes no parameters; all lists and the identifier set start empty.
/// </summary>
public class AblePropertyValues()
{
    /// <summary>
    /// Null input is ignored. A value whose identifier was already added is dropped without error,
    /// even if its data type differs from the first one. Otherwise it goes to the list for its
    /// DataType; for example, a Double value with a new identifier ends up in DoubleProperties and
    /// raises Count by one.
    /// </summary>
    public void Add(PropertyValueData? other)
    {
        if (other == null)
            return;

        // HashSet.Add returns false for an identifier already present. The identifier is recorded
        // before the switch, so it stays recorded even when the value is then stored nowhere or
        // the switch throws.
        if (!_propertyValueExists.Add(other.Identifier)) return;

        switch (other.DataType)
        {
            case PropertyDataType.Binary:
            {
                // A new empty list is created only when a caller has set this list to null; every
                // case below does the same.
                BinaryProperties ??= [];

                // The cast needs the runtime type to match DataType; a mismatch throws
                // InvalidCastException.
                BinaryProperties.Add((BinaryPropertyValueData)other);
                break;
            }
            case PropertyDataType.Boolean:
            {
                BooleanProperties ??= [];

                BooleanProperties.Add((BooleanPropertyValueData)other);
                break;
            }
            case PropertyDataType.Color:
            {
                ColorProperties ??= [];

                ColorProperties.Add((ColorPropertyValueData)other);
                break;
            }
            case PropertyDataType.Double:
            {
                DoubleProperties ??= [];

                DoubleProperties.Add((DoublePropertyValueData)other);
                break;
            }
            case PropertyDataType.Enum:
            {
                EnumProperties ??= [];

                EnumProperties.Add((EnumPropertyValueData)other);
                break;
            }
            case PropertyDataType.Guid:
            {
                GuidProperties ??= [];

                GuidProperties.Add((GuidPropertyValueData)other);
                break;
            }
            case PropertyDataType.Image:
            {
                ImageProperties ??= [];

                ImageProperties.Add((ImagePropertyValueData)other);
                break;
            }
            case PropertyDataType.Integer:
            {
                IntegerProperties ??= [];

                IntegerProperties.Add((IntegerPropertyValueData)other);
                break;
            }
            case PropertyDataType.Optic:
            {
                OpticProperties ??= [];

                OpticProperties.Add((OpticPropertyValueData)other);
                break;
            }
            case PropertyDataType.Rtf:
            {
                RtfProperties ??= [];

                RtfProperties.Add((RtfPropertyValueData)other);
                break;
            }
            case PropertyDataType.Set:
            {
                SetProperties ??= [];

                SetProperties.Add((SetPropertyValueData)other);
                break;
            }
            case PropertyDataType.String:
            {
                StringProperties ??= [];

                StringProperties.Add((StringPropertyValueData)other);
                break;
            }
            case PropertyDataType.Table:
            {
                TableProperties ??= [];

                TableProperties.Add((TablePropertyValueData)other);
                break;
            }
            case PropertyDataType.DateTime:
            {
                DateTimeProperties ??= [];

                DateTimeProperties.Add((DateTimePropertyValueData)other);
                break;
            }
            case PropertyDataType.EnumBool:
            {
                EnumBoolProperties ??= [];

                EnumBoolProperties.Add((EnumBoolPropertyValueData)other);
                break;
            }
            case PropertyDataType.EnumDouble:
            {
                EnumDoubleProperties ??= [];

                EnumDoubleProperties.Add((EnumDoublePropertyValueData)other);
                break;
            }
            case PropertyDataType.EnumInt:
            {
                EnumIntProperties ??= [];

                EnumIntProperties.Add((EnumIntPropertyValueData)other);
                break;
            }
            case PropertyDataType.EnumString:
            {
                EnumStringProperties ??= [];

                EnumStringProperties.Add((EnumStringPropertyValueData)other);
                break;
            }
            // Null-typed values are accepted and their identifier is recorded, but they land in no
            // list, so Count leaves them out.
            case PropertyDataType.Null:
                break;
            default:
                // Any DataType value not handled above ends up here.
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Empties the lists and the identifier set, so values added before Clear can be added again
    /// after it.
    /// </summary>
    public void Clear()
    {
        _propertyValueExists.Clear();
        // Lists that were set to null are skipped and stay null; Add recreates each one when a
        // value of its type arrives.
        DoubleProperties?.Clear();
        StringProperties?.Clear();
        BooleanProperties?.Clear();
        ColorProperties?.Clear();
        OpticProperties?.Clear();
        DateTimeProperties?.Clear();
        ImageProperties?.Clear();
        RtfProperties?.Clear();
        EnumProperties?.Clear();
        SetProperties?.Clear();
        IntegerProperties?.Clear();
        BinaryProperties?.Clear();
        GuidProperties?.Clear();
        EnumBoolProperties?.Clear();
        EnumDoubleProperties?.Clear();
        EnumIntProperties?.Clear();
        EnumStringProperties?.Clear();
        TableProperties?.Clear();
    }

    /// <summary>
    /// Sums the sizes of all lists, counting a null list as zero; two double values and one string
    /// value with every other list empty give 3. It counts list contents rather than the identifier
    /// set, so items placed directly in the lists are included and Null-typed values are not.
    /// </summary>
    public int Count()
    {
        var result = 0;

        result += DoubleProperties?.Count ?? 0;
        result += StringProperties?.Count ?? 0;
        result += BooleanProperties?.Count ?? 0;
        result += ColorProperties?.Count ?? 0;
        result += OpticProperties?.Count ?? 0;
        result += DateTimeProperties?.Count ?? 0;
        result += ImageProperties?.Count ?? 0;
        result += RtfProperties?.Count ?? 0;
        result += EnumProperties?.Count ?? 0;
        result += SetProperties?.Count ?? 0;
        result += IntegerProperties?.Count ?? 0;
        result += BinaryProperties?.Count ?? 0;
        result += GuidProperties?.Count ?? 0;
        result += EnumBoolProperties?.Count ?? 0;
        result += EnumDoubleProperties?.Count ?? 0;
        result += EnumIntProperties?.Count ?? 0;
        result += EnumStringProperties?.Count ?? 0;
        result += TableProperties?.Count ?? 0;

        return result;
    }

    /// <summary>
    /// Identifiers of every value passed through Add, including Null-typed ones; duplicate
    /// detection follows ObjectIdentifier equality. Only Clear empties it.
    /// </summary>
    private readonly HashSet<Base.ObjectIdentifier> _propertyValueExists = [];

    /// <summary>
    /// Each list starts empty; the public setter lets a caller or deserializer replace it,
    /// including with null.
    /// </summary>
    public List<DoublePropertyValueData> DoubleProperties { get; set; } = [];

    public List<StringPropertyValueData> StringProperties { get; set; } = [];

    public List<BooleanPropertyValueData> BooleanProperties { get; set; } = [];

    public List<ColorPropertyValueData> ColorProperties { get; set; } = [];

    public List<OpticPropertyValueData> OpticProperties { get; set; } = [];

    public List<DateTimePropertyValueData> DateTimeProperties { get; set; } = [];

    public List<ImagePropertyValueData> ImageProperties { get; set; } = [];

    public List<RtfPropertyValueData> RtfProperties { get; set; } = [];

    public List<EnumPropertyValueData> EnumProperties { get; set; } = [];

    public List<SetPropertyValueData> SetProperties { get; set; } = [];

    public List<IntegerPropertyValueData> IntegerProperties { get; set; } = [];

    public List<BinaryPropertyValueData> BinaryProperties { get; set; } = [];

    public List<GuidPropertyValueData> GuidProperties { get; set; } = [];

    public List<EnumBoolPropertyValueData> EnumBoolProperties { get; set; } = [];

    public List<EnumDoublePropertyValueData> EnumDoubleProperties { get; set; } = [];

    public List<EnumIntPropertyValueData> EnumIntProperties { get; set; } = [];

    public List<EnumStringPropertyValueData> EnumStringProperties { get; set; } = [];

    public List<TablePropertyValueData> TableProperties { get; set; } = [];
}

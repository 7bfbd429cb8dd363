/*
 * Sorts property definitions into one list per data type, using each definition's DataType to
 * choose the list and cast it. Each Identifier is accepted at most once across all lists. A list
 * stays null until the first definition of its type arrives, so a consumer sees null, not an empty
 * list, for a type that was never added.
 */
namespace Welletec.Polynom.Web.Api.Data.PropertyContainer;

using Base;
using Definition;

using System;
using System.Collections.Generic;

public class AblePropertyDefinitions
{
  /// <summary>
  /// Holds the Identifier of every definition passed to Add that got past the null check, across
  /// all data types. It is the only duplicate guard. A list assigned through one of the public
  /// setters is not reflected here.
  /// </summary>
  private HashSet<ObjectIdentifier> _propertyDefinitionExists = new HashSet<ObjectIdentifier>();
  /// <summary>
  /// All eighteen list properties start as null and are created lazily by Add with ??=.
  /// </summary>
  public List<DoublePropertyDefinition> DoubleProperties { get; set; }

  public List<StringPropertyDefinition> StringProperties { get; set; }

  public List<BooleanPropertyDefinition> BooleanProperties { get; set; }

  public List<ColorPropertyDefinition> ColorProperties { get; set; }

  public List<OpticPropertyDefinition> OpticProperties { get; set; }

  public List<DateTimePropertyDefinition> DateTimeProperties { get; set; }

  public List<ImagePropertyDefinition> ImageProperties { get; set; }

  public List<RtfPropertyDefinition> RtfProperties { get; set; }

  public List<EnumPropertyDefinition> EnumProperties { get; set; }

  public List<SetPropertyDefinition> SetProperties { get; set; }

  public List<IntegerPropertyDefinition> IntegerProperties { get; set; }

  public List<BinaryPropertyDefinition> BinaryProperties { get; set; }

  public List<GuidPropertyDefinition> GuidProperties { get; set; }

  public List<EnumBoolPropertyDefinition> EnumBoolProperties { get; set; }

  public List<EnumDoublePropertyDefinition> EnumDoubleProperties { get; set; }

  public List<EnumIntPropertyDefinition> EnumIntProperties { get; set; }

  public List<EnumStringPropertyDefinition> EnumStringProperties { get; set; }

  public List<TablePropertyDefinition> TableProperties { get; set; }

  /// <summary>
  /// Null input is ignored rather than rejected, unlike the measure containers, which throw.
  /// </summary>
  public void Add(PropertyDefinition other)
  {
    if (other is null)
      return;

    // The Identifier is recorded before the switch runs. If the cast or the default branch then
    // throws, or the type is Null, the Identifier stays recorded and a later Add with the same
    // Identifier returns early.
    if (!_propertyDefinitionExists.Add(other.Identifier))
      return;

    switch (other.DataType)
    {
      case PropertyDataType.Binary:
        BinaryProperties ??= new List<BinaryPropertyDefinition>();
        // The cast assumes DataType matches the runtime type. Given a mismatched pair, the cast
        // throws InvalidCastException after the Identifier is already registered.
        BinaryProperties.Add((BinaryPropertyDefinition)other);
        break;
      case PropertyDataType.Boolean:
        BooleanProperties ??= new List<BooleanPropertyDefinition>();
        BooleanProperties.Add((BooleanPropertyDefinition)other);
        break;
      case PropertyDataType.Color:
        ColorProperties ??= new List<ColorPropertyDefinition>();
        ColorProperties.Add((ColorPropertyDefinition)other);
        break;
      case PropertyDataType.Double:
        DoubleProperties ??= new List<DoublePropertyDefinition>();
        DoubleProperties.Add((DoublePropertyDefinition)other);
        break;
      case PropertyDataType.Enum:
        EnumProperties ??= new List<EnumPropertyDefinition>();
        EnumProperties.Add((EnumPropertyDefinition)other);
        break;
      case PropertyDataType.Guid:
        GuidProperties ??= new List<GuidPropertyDefinition>();
        GuidProperties.Add((GuidPropertyDefinition)other);
        break;
      case PropertyDataType.Image:
        ImageProperties ??= new List<ImagePropertyDefinition>();
        ImageProperties.Add((ImagePropertyDefinition)other);
        break;
      case PropertyDataType.Integer:
        IntegerProperties ??= new List<IntegerPropertyDefinition>();
        IntegerProperties.Add((IntegerPropertyDefinition)other);
        break;
      case PropertyDataType.Optic:
        OpticProperties ??= new List<OpticPropertyDefinition>();
        OpticProperties.Add((OpticPropertyDefinition)other);
        break;
      case PropertyDataType.Rtf:
        RtfProperties ??= new List<RtfPropertyDefinition>();
        RtfProperties.Add((RtfPropertyDefinition)other);
        break;
      case PropertyDataType.Set:
        SetProperties ??= new List<SetPropertyDefinition>();
        SetProperties.Add((SetPropertyDefinition)other);
        break;
      case PropertyDataType.String:
        StringProperties ??= new List<StringPropertyDefinition>();
        StringProperties.Add((StringPropertyDefinition)other);
        break;
      case PropertyDataType.Table:
        TableProperties ??= new List<TablePropertyDefinition>();
        TableProperties.Add((TablePropertyDefinition)other);
        break;
      case PropertyDataType.DateTime:
        DateTimeProperties ??= new List<DateTimePropertyDefinition>();
        DateTimeProperties.Add((DateTimePropertyDefinition)other);
        break;
      case PropertyDataType.EnumBool:
        EnumBoolProperties ??= new List<EnumBoolPropertyDefinition>();
        EnumBoolProperties.Add((EnumBoolPropertyDefinition)other);
        break;
      case PropertyDataType.EnumDouble:
        EnumDoubleProperties ??= new List<EnumDoublePropertyDefinition>();
        EnumDoubleProperties.Add((EnumDoublePropertyDefinition)other);
        break;
      case PropertyDataType.EnumInt:
        EnumIntProperties ??= new List<EnumIntPropertyDefinition>();
        EnumIntProperties.Add((EnumIntPropertyDefinition)other);
        break;
      case PropertyDataType.EnumString:
        EnumStringProperties ??= new List<EnumStringPropertyDefinition>();
        EnumStringProperties.Add((EnumStringPropertyDefinition)other);
        break;
      // Null-typed definitions are accepted and marked as seen, but they are stored in no list.
      case PropertyDataType.Null:
        break;
      default:
        // Reached for any PropertyDataType value without a case above.
        throw new ArgumentOutOfRangeException(nameof(other));
    }
  }
}

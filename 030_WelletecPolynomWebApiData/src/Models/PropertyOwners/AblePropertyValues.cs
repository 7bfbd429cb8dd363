/*
 * Keeps a set of property values split into one typed list per property type, so each kind of
 * value can be read through its own property. Add sends a value by its Type to the matching list
 * after the inherited CanAdd check. AddNullValue builds an empty placeholder value for a
 * definition and files it the same way. Each list starts unset and is created when the first value
 * of its type arrives. Clear empties the lists but keeps them, Count sums whatever lists exist,
 * values of type Null are never stored, and a type outside the handled cases throws.
 */
using System.Diagnostics.CodeAnalysis;
using Welletec.Polynom.Web.Api.Data.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values.Table;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;

/// <summary>
/// Derives from RefCollection for its CanAdd check and the _exists set that Clear resets. Values
/// accepted here go into the typed lists below, which Add, AddNullValue, Clear and Count all walk
/// through property by property.
/// </summary>
public class AblePropertyValues : RefCollection<IPropertyValue>, IAblePropertyValues
{

    /// <summary>
    /// Each list is wrapped in Optional so an unset list can be told apart from a set but empty
    /// one. A list stays unset until the first value of its type arrives through Add or
    /// AddNullValue, and nothing in this class unsets it again.
    /// </summary>
    public Optional<List<IDoublePropertyValue>> DoubleProperties { get; set; }
    public Optional<List<IStringPropertyValue>> StringProperties { get; set; }
    public Optional<List<IBooleanPropertyValue>> BooleanProperties { get; set; }
    public Optional<List<IColorPropertyValue>> ColorProperties { get; set; }
    public Optional<List<IOpticPropertyValue>> OpticProperties { get; set; }
    public Optional<List<IDateTimePropertyValue>> DateTimeProperties { get; set; }
    public Optional<List<IImagePropertyValue>> ImageProperties { get; set; }
    public Optional<List<IRtfPropertyValue>> RtfProperties { get; set; }
    public Optional<List<IEnumPropertyValue>> EnumProperties { get; set; }
    public Optional<List<ISetPropertyValue>> SetProperties { get; set; }
    public Optional<List<IIntegerPropertyValue>> IntegerProperties { get; set; }
    public Optional<List<IBinaryPropertyValue>> BinaryProperties { get; set; }
    public Optional<List<IGuidPropertyValue>> GuidProperties { get; set; }
    public Optional<List<IEnumBoolPropertyValue>> EnumBoolProperties { get; set; }
    public Optional<List<IEnumDoublePropertyValue>> EnumDoubleProperties { get; set; }
    public Optional<List<IEnumIntPropertyValue>> EnumIntProperties { get; set; }
    public Optional<List<IEnumStringPropertyValue>> EnumStringProperties { get; set; }
    public Optional<List<ITablePropertyValue>> TableProperties { get; set; }

    /// <summary>
    /// Files a value into the list matching its Type. For example, an Integer value arriving while
    /// IntegerProperties is unset first gets a new list assigned and then becomes its single entry;
    /// a second Integer value is appended after it, keeping arrival order within that type.
    /// </summary>
    public override void Add(IPropertyValue other)
    {
        // A null value is ignored silently rather than throwing, and it is checked before CanAdd
        // so the inherited check is never called with null from here.
        if (other == null) return;
        // Values that CanAdd rejects are dropped without any signal to the caller, so Add itself
        // does not tell whether a value was stored; comparing Count before and after shows it.
        if (!CanAdd(other)) return;

        // The Type reported by the value picks the list, and each case then casts the value to
        // that list's interface. If Type does not match the interface the object really
        // implements, the cast throws InvalidCastException after the list may already have been
        // created, leaving that list set but empty.
        switch (other.Type)
        {
            case PropertyType.Binary:
                // Assigning a new List to the Optional property fills the slot on first use; the
                // ?. on the next line means a value would be skipped rather than throw if Value
                // still read null.
                if (BinaryProperties.Value == null) BinaryProperties = new List<IBinaryPropertyValue>();
                BinaryProperties.Value?.Add((IBinaryPropertyValue)other);
                break;
            case PropertyType.Boolean:
                if (BooleanProperties.Value == null) BooleanProperties = new List<IBooleanPropertyValue>();
                BooleanProperties.Value?.Add((IBooleanPropertyValue)other);
                break;
            case PropertyType.Color:
                if (ColorProperties.Value == null) ColorProperties = new List<IColorPropertyValue>();
                ColorProperties.Value?.Add((IColorPropertyValue)other);
                break;
            case PropertyType.Double:
                if (DoubleProperties.Value == null) DoubleProperties = new List<IDoublePropertyValue>();
                DoubleProperties.Value?.Add((IDoublePropertyValue)other);
                break;
            case PropertyType.Enum:
                if (EnumProperties.Value == null) EnumProperties = new List<IEnumPropertyValue>();
                EnumProperties.Value?.Add((IEnumPropertyValue)other);
                break;
            case PropertyType.Guid:
                if (GuidProperties.Value == null) GuidProperties = new List<IGuidPropertyValue>();
                GuidProperties.Value?.Add((IGuidPropertyValue)other);
                break;
            case PropertyType.Image:
                if (ImageProperties.Value == null) ImageProperties = new List<IImagePropertyValue>();
                ImageProperties.Value?.Add((IImagePropertyValue)other);
                break;
            case PropertyType.Integer:
                if (IntegerProperties.Value == null) IntegerProperties = new List<IIntegerPropertyValue>();
                IntegerProperties.Value?.Add((IIntegerPropertyValue)other);
                break;
            case PropertyType.Optic:
                if (OpticProperties.Value == null) OpticProperties = new List<IOpticPropertyValue>();
                OpticProperties.Value?.Add((IOpticPropertyValue)other);
                break;
            case PropertyType.Rtf:
                if (RtfProperties.Value == null) RtfProperties = new List<IRtfPropertyValue>();
                RtfProperties.Value?.Add((IRtfPropertyValue)other);
                break;
            case PropertyType.Set:
                if (SetProperties.Value == null) SetProperties = new List<ISetPropertyValue>();
                SetProperties.Value?.Add((ISetPropertyValue)other);
                break;
            case PropertyType.String:
                if (StringProperties.Value == null) StringProperties = new List<IStringPropertyValue>();
                StringProperties.Value?.Add((IStringPropertyValue)other);
                break;
            case PropertyType.Table:
                if (TableProperties.Value == null) TableProperties = new List<ITablePropertyValue>();
                TableProperties.Value?.Add((ITablePropertyValue)other);
                break;
            case PropertyType.DateTime:
                if (DateTimeProperties.Value == null) DateTimeProperties = new List<IDateTimePropertyValue>();
                DateTimeProperties.Value?.Add((IDateTimePropertyValue)other);
                break;
            case PropertyType.EnumBool:
                if (EnumBoolProperties.Value == null) EnumBoolProperties = new List<IEnumBoolPropertyValue>();
                EnumBoolProperties.Value?.Add((IEnumBoolPropertyValue)other);
                break;
            case PropertyType.EnumDouble:
                if (EnumDoubleProperties.Value == null) EnumDoubleProperties = new List<IEnumDoublePropertyValue>();
                EnumDoubleProperties.Value?.Add((IEnumDoublePropertyValue)other);
                break;
            case PropertyType.EnumInt:
                if (EnumIntProperties.Value == null) EnumIntProperties = new List<IEnumIntPropertyValue>();
                EnumIntProperties.Value?.Add((IEnumIntPropertyValue)other);
                break;
            case PropertyType.EnumString:
                if (EnumStringProperties.Value == null) EnumStringProperties = new List<IEnumStringPropertyValue>();
                EnumStringProperties.Value?.Add((IEnumStringPropertyValue)other);
                break;
            // Null-typed values are neither stored in any list nor counted, so Count gives the
            // same result before and after adding one.
            case PropertyType.Null:
                //не добавляем
                break;
            default:
                // Any PropertyType without a case here, such as a number cast to the enum, ends
                // the call with ArgumentOutOfRangeException after CanAdd has already run.
                // Supporting a new type takes a case here, a list property, a case in
                // AddNullValue, a line in Clear and a line in Count.
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Stores a placeholder for a property that has no value: a new value object of the type's
    /// concrete class with Value null, IsNull true, the given definition and the given type. Unlike
    /// Add, it skips the null and CanAdd checks, so two calls for the same definition leave two
    /// placeholders, and propertyDefinition is stored as passed, null included.
    /// </summary>
    public void AddNullValue(PropertyType type, IIdentifiableObject propertyDefinition)
    {
        switch (type)
        {
            case PropertyType.Binary:
                if (BinaryProperties.Value == null) BinaryProperties = new List<IBinaryPropertyValue>();
                // Uses Value without ?. here, relying on the assignment just above to have made
                // the list available. In every case the placeholder's Type is the passed type, so
                // it always matches the list it lands in.
                BinaryProperties.Value.Add(new BinaryPropertyValue
                    { Value = null, IsNull = true, Definition = propertyDefinition, Type = type });
                break;
            case PropertyType.Boolean:
                if (BooleanProperties.Value == null) BooleanProperties = new List<IBooleanPropertyValue>();
                BooleanProperties.Value.Add(new BooleanPropertyValue
                    { Value = null, IsNull = true, Definition = propertyDefinition, Type = type });
                break;
            case PropertyType.Color:
                if (ColorProperties.Value == null) ColorProperties = new List<IColorPropertyValue>();
                ColorProperties.Value.Add(new ColorPropertyValue
                    { Value = null, IsNull = true, Definition = propertyDefinition, Type = type });
                break;
            case PropertyType.Double:
                if (DoubleProperties.Value == null) DoubleProperties = new List<IDoublePropertyValue>();
                DoubleProperties.Value.Add(new DoublePropertyValue
                    { Value = null, IsNull = true, Definition = propertyDefinition, Type = type });
                break;
            case PropertyType.Enum:
                if (EnumProperties.Value == null) EnumProperties = new List<IEnumPropertyValue>();
                EnumProperties.Value.Add(new EnumPropertyValue
                    { Value = null, IsNull = true, Definition = propertyDefinition, Type = type });
                break;
            case PropertyType.Guid:
                if (GuidProperties.Value == null) GuidProperties = new List<IGuidPropertyValue>();
                GuidProperties.Value.Add(new GuidPropertyValue
                    { Value = null, IsNull = true, Definition = propertyDefinition, Type = type });
                break;
            case PropertyType.Image:
                if (ImageProperties.Value == null) ImageProperties = new List<IImagePropertyValue>();
                ImageProperties.Value.Add(new ImagePropertyValue
                    { Value = null, IsNull = true, Definition = propertyDefinition, Type = type });
                break;
            case PropertyType.Integer:
                if (IntegerProperties.Value == null) IntegerProperties = new List<IIntegerPropertyValue>();
                IntegerProperties.Value.Add(new IntegerPropertyValue
                    { Value = null, IsNull = true, Definition = propertyDefinition, Type = type });
                break;
            case PropertyType.Optic:
                if (OpticProperties.Value == null) OpticProperties = new List<IOpticPropertyValue>();
                OpticProperties.Value.Add(new OpticPropertyValue
                    { Value = null, IsNull = true, Definition = propertyDefinition, Type = type });
                break;
            case PropertyType.Rtf:
                if (RtfProperties.Value == null) RtfProperties = new List<IRtfPropertyValue>();
                RtfProperties.Value.Add(new RtfPropertyValue
                    { Value = null, IsNull = true, Definition = propertyDefinition, Type = type });
                break;
            case PropertyType.Set:
                if (SetProperties.Value == null) SetProperties = new List<ISetPropertyValue>();
                SetProperties.Value.Add(new SetPropertyValue
                    { Value = null, IsNull = true, Definition = propertyDefinition, Type = type });
                break;
            case PropertyType.String:
                if (StringProperties.Value == null) StringProperties = new List<IStringPropertyValue>();
                StringProperties.Value.Add(new StringPropertyValue
                    { Value = null, IsNull = true, Definition = propertyDefinition, Type = type });
                break;
            case PropertyType.Table:
                if (TableProperties.Value == null) TableProperties = new List<ITablePropertyValue>();
                TableProperties.Value.Add(new TablePropertyValue
                    { Value = null, IsNull = true, Definition = propertyDefinition, Type = type });
                break;
            case PropertyType.DateTime:
                if (DateTimeProperties.Value == null) DateTimeProperties = new List<IDateTimePropertyValue>();
                DateTimeProperties.Value.Add(new DateTimePropertyValue
                    { Value = null, IsNull = true, Definition = propertyDefinition, Type = type });
                break;
            case PropertyType.EnumBool:
                if (EnumBoolProperties.Value == null) EnumBoolProperties = new List<IEnumBoolPropertyValue>();
                EnumBoolProperties.Value.Add(new EnumBoolPropertyValue
                    { Value = null, IsNull = true, Definition = propertyDefinition, Type = type });
                break;
            case PropertyType.EnumDouble:
                if (EnumDoubleProperties.Value == null) EnumDoubleProperties = new List<IEnumDoublePropertyValue>();
                EnumDoubleProperties.Value.Add(new EnumDoublePropertyValue
                    { Value = null, IsNull = true, Definition = propertyDefinition, Type = type });
                break;
            case PropertyType.EnumInt:
                if (EnumIntProperties.Value == null) EnumIntProperties = new List<IEnumIntPropertyValue>();
                EnumIntProperties.Value.Add(new EnumIntPropertyValue
                    { Value = null, IsNull = true, Definition = propertyDefinition, Type = type });
                break;
            case PropertyType.EnumString:
                if (EnumStringProperties.Value == null) EnumStringProperties = new List<IEnumStringPropertyValue>();
                EnumStringProperties.Value.Add(new EnumStringPropertyValue
                    { Value = null, IsNull = true, Definition = propertyDefinition, Type = type });
                break;
            // Asking for a Null-typed placeholder stores nothing, the same as Add does for a Null
            // value.
            case PropertyType.Null:
                //не добавляем
                break;
            default:
                // Unknown types throw here before any list is touched, so a failed call leaves the
                // collection unchanged.
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Clears the lists in place rather than unsetting them, so a list that was ever created stays
    /// set but empty afterwards, while a list never created stays unset. The identifiers seen are
    /// forgotten too, so values added before Clear can be added again.
    /// </summary>
    public void Clear()
    {
        _exists.Clear();
        // Each list line uses ?. so an unset list is skipped rather than created. A list property
        // added to the class needs its own line here, or its values survive Clear while the
        // identifiers are forgotten.
        DoubleProperties.Value?.Clear();
        StringProperties.Value?.Clear();
        BooleanProperties.Value?.Clear();
        ColorProperties.Value?.Clear();
        OpticProperties.Value?.Clear();
        DateTimeProperties.Value?.Clear();
        ImageProperties.Value?.Clear();
        RtfProperties.Value?.Clear();
        EnumProperties.Value?.Clear();
        SetProperties.Value?.Clear();
        IntegerProperties.Value?.Clear();
        BinaryProperties.Value?.Clear();
        GuidProperties.Value?.Clear();
        EnumBoolProperties.Value?.Clear();
        EnumDoubleProperties.Value?.Clear();
        EnumIntProperties.Value?.Clear();
        EnumStringProperties.Value?.Clear();
        TableProperties.Value?.Clear();
    }

    /// <summary>
    /// Totals the entries across all eighteen typed lists, with an unset list adding 0. For
    /// example, two Double values, one String value and one Boolean placeholder from AddNullValue
    /// give 2 + 1 + 1 = 3, while the other fifteen lists are unset and add nothing.
    /// </summary>
    public int Count()
    {
        var count = 0;
        // Placeholders from AddNullValue count the same as real values, since both sit in the same
        // lists; values rejected by CanAdd or typed Null never reach a list and so never count.
        count += DoubleProperties.Value?.Count ?? 0;
        count += StringProperties.Value?.Count ?? 0;
        count += BooleanProperties.Value?.Count ?? 0;
        count += ColorProperties.Value?.Count ?? 0;
        count += OpticProperties.Value?.Count ?? 0;
        count += DateTimeProperties.Value?.Count ?? 0;
        count += ImageProperties.Value?.Count ?? 0;
        count += RtfProperties.Value?.Count ?? 0;
        count += EnumProperties.Value?.Count ?? 0;
        count += SetProperties.Value?.Count ?? 0;
        count += IntegerProperties.Value?.Count ?? 0;
        count += BinaryProperties.Value?.Count ?? 0;
        count += GuidProperties.Value?.Count ?? 0;
        count += EnumBoolProperties.Value?.Count ?? 0;
        count += EnumDoubleProperties.Value?.Count ?? 0;
        count += EnumIntProperties.Value?.Count ?? 0;
        count += EnumStringProperties.Value?.Count ?? 0;
        count += TableProperties.Value?.Count ?? 0;

        return count;
    }
}

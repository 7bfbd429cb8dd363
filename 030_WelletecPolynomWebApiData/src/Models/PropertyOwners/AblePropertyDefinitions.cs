/*
 * Sorts property definitions into one list per property kind. Add reads each definition's Type and
 * creates the matching list on first use. It then casts the definition to that kind's interface
 * and appends it. Lists for kinds that were never added stay null, so readers must check each one
 * for null before use.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Table;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;

namespace Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;

/// <summary>
/// Add does not call base.Add, so a definition added here reaches only the typed lists below.
/// </summary>
public class AblePropertyDefinitions : RefCollection<IPropertyDefinition>, IAblePropertyDefinitions
{
	public override void Add(IPropertyDefinition other)
	{
		// A null definition is ignored without an exception. Because this check comes first,
		// CanAdd never receives null.
		if (other == null) return;
		// A definition that CanAdd rejects is also dropped silently.
		if (!CanAdd(other)) return;
		// Each case casts to the interface that matches Type. For example, a definition reporting
		// PropertyType.Double that does not implement IDoublePropertyDefinition throws
		// InvalidCastException at the cast.
		switch (other.Type)
		{
			case PropertyType.Binary:
				// The ??= creates the list only for the first definition of this kind, and later
				// calls append to the same list. List.Add itself does not check for duplicates.
				BinaryProperties ??= new();
				BinaryProperties.Add((IBinaryPropertyDefinition)other);
				break;
			case PropertyType.Boolean:
				BooleanProperties ??= new();
				BooleanProperties.Add((IBooleanPropertyDefinition)other);
				break;
			case PropertyType.Color:
				ColorProperties ??= new();
				ColorProperties.Add((IColorPropertyDefinition)other);
				break;
			case PropertyType.Double:
				DoubleProperties ??= new();
				DoubleProperties.Add((IDoublePropertyDefinition)other);
				break;
			case PropertyType.Enum:
				EnumProperties ??= new();
				EnumProperties.Add((IEnumPropertyDefinition)other);
				break;
			case PropertyType.Guid:
				GuidProperties ??= new();
				GuidProperties.Add((IGuidPropertyDefinition)other);
				break;
			case PropertyType.Image:
				ImageProperties ??= new();
				ImageProperties.Add((IImagePropertyDefinition)other);
				break;
			case PropertyType.Integer:
				IntegerProperties ??= new();
				IntegerProperties.Add((IIntegerPropertyDefinition)other);
				break;
			case PropertyType.Optic:
				OpticProperties ??= new();
				OpticProperties.Add((IOpticPropertyDefinition)other);
				break;
			case PropertyType.Rtf:
				RtfProperties ??= new();
				RtfProperties.Add((IRtfPropertyDefinition)other);
				break;
			case PropertyType.Set:
				SetProperties ??= new();
				SetProperties.Add((ISetPropertyDefinition)other);
				break;
			case PropertyType.String:
				StringProperties ??= new();
				StringProperties.Add((IStringPropertyDefinition)other);
				break;
			case PropertyType.Table:
				TableProperties ??= new();
				TableProperties.Add((ITablePropertyDefinition)other);
				break;
			case PropertyType.DateTime:
				DateTimeProperties ??= new();
				DateTimeProperties.Add((IDateTimePropertyDefinition)other);
				break;
			case PropertyType.EnumBool:
				EnumBoolProperties ??= new();
				EnumBoolProperties.Add((IEnumBoolPropertyDefinition)other);
				break;
			case PropertyType.EnumDouble:
				EnumDoubleProperties ??= new();
				EnumDoubleProperties.Add((IEnumDoublePropertyDefinition)other);
				break;
			case PropertyType.EnumInt:
				EnumIntProperties ??= new();
				EnumIntProperties.Add((IEnumIntPropertyDefinition)other);
				break;
			case PropertyType.EnumString:
				EnumStringProperties ??= new();
				EnumStringProperties.Add((IEnumStringPropertyDefinition)other);
				break;
			// Null-typed definitions pass both checks above but are not stored anywhere.
			case PropertyType.Null:
				break;
			// Any PropertyType value without a case above throws here, after CanAdd has already
			// been called.
			default:
				throw new ArgumentOutOfRangeException(nameof(other));
		}
	}

	/// <summary>
	/// Each list stays null until Add stores a definition of its kind. The public setters let a
	/// caller assign or replace a list directly, which bypasses CanAdd.
	/// </summary>
	public List<IDoublePropertyDefinition>? DoubleProperties { get; set; }

	public List<IStringPropertyDefinition>? StringProperties { get; set; }

	public List<IBooleanPropertyDefinition>? BooleanProperties { get; set; }

	public List<IColorPropertyDefinition>? ColorProperties { get; set; }

	public List<IOpticPropertyDefinition>? OpticProperties { get; set; }

	public List<IDateTimePropertyDefinition>? DateTimeProperties { get; set; }

	public List<IImagePropertyDefinition>? ImageProperties { get; set; }

	public List<IRtfPropertyDefinition>? RtfProperties { get; set; }

	public List<IEnumPropertyDefinition>? EnumProperties { get; set; }

	public List<ISetPropertyDefinition>? SetProperties { get; set; }

	public List<IIntegerPropertyDefinition>? IntegerProperties { get; set; }

	public List<IBinaryPropertyDefinition>? BinaryProperties { get; set; }

	public List<IGuidPropertyDefinition>? GuidProperties { get; set; }

	public List<IEnumBoolPropertyDefinition>? EnumBoolProperties { get; set; }

	public List<IEnumDoublePropertyDefinition>? EnumDoubleProperties { get; set; }

	public List<IEnumIntPropertyDefinition>? EnumIntProperties { get; set; }

	public List<IEnumStringPropertyDefinition>? EnumStringProperties { get; set; }

	/// <summary>
	/// This list is filled only through the PropertyType.Table case. As with the other lists, its
	/// order is the order of the Add calls.
	/// </summary>
	public List<ITablePropertyDefinition>? TableProperties { get; set; }
}

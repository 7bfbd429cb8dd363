/*
 * Describes the metadata of a column inside a table property value. The constructor registers six
 * attributes and no interfaces, collections or operations. Four of them (OwnerValue,
 * TablePropertyDefinitionColumn, Formula and MeasureUnit) are Role members.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class TablePropertyValueColumnMeta : ApiObjectMeta
{
	public TablePropertyValueColumnMeta(ObjectType objectType)
		: base(objectType)
	{
		OwnerValue = RegisterAttributeMeta(nameof(OwnerValue), MemberTypes.Role);
		TablePropertyDefinitionColumn = RegisterAttributeMeta(nameof(TablePropertyDefinitionColumn), MemberTypes.Role);
		Formula = RegisterAttributeMeta(nameof(Formula), MemberTypes.Role);
		MeasureUnit = RegisterAttributeMeta(nameof(MeasureUnit), MemberTypes.Role);
		// Width and IsFormulaOverriddenByNull are the only plain Attribute members of this class.
		Width = RegisterAttributeMeta(nameof(Width), MemberTypes.Attribute);
		IsFormulaOverriddenByNull = RegisterAttributeMeta(nameof(IsFormulaOverriddenByNull), MemberTypes.Attribute);
	}

	public AttributeMeta OwnerValue { get; }
	public AttributeMeta TablePropertyDefinitionColumn { get; }
	public AttributeMeta Formula { get; }
	public AttributeMeta MeasureUnit { get; }
	public AttributeMeta Width { get; }
	public AttributeMeta IsFormulaOverriddenByNull { get; }
}

/*
 * Describes the metadata of a table column object. The constructor registers ten attributes, one
 * collection (UniqueCellValues) and two operations on the ApiObjectMeta base, and keeps each
 * returned handle in a getter-only property. Every registration takes its name from nameof, so a
 * registered name always equals its property name and changes whenever the property is renamed.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class TableColumnMeta : ApiObjectMeta
{
	public TableColumnMeta(ObjectType objectType)
		: base(objectType)
	{
		OrderType = RegisterAttributeMeta(nameof(OrderType), MemberTypes.Attribute);
		Contract = RegisterAttributeMeta(nameof(Contract), MemberTypes.RoleDefault);
		Definition = RegisterAttributeMeta(nameof(Definition), MemberTypes.RoleDefault);
		// Filter is the only member here whose MemberTypes value combines two flags, Attribute and
		// Undefined, by bitwise or.
		Filter = RegisterAttributeMeta(nameof(Filter), MemberTypes.Attribute | MemberTypes.Undefined);
		FilterValue = RegisterAttributeMeta(nameof(FilterValue), MemberTypes.Role);
		DisplayName = RegisterAttributeMeta(nameof(DisplayName), MemberTypes.Attribute);
		Table = RegisterAttributeMeta(nameof(Table), MemberTypes.RoleDefault);
		UniqueCellValues = RegisterCollectionMeta(nameof(UniqueCellValues));
		IsFiltered = RegisterAttributeMeta(nameof(IsFiltered), MemberTypes.Attribute);
		MeasureUnit = RegisterAttributeMeta(nameof(MeasureUnit), MemberTypes.RoleDefault);
		PropertyQualifier = RegisterAttributeMeta(nameof(PropertyQualifier), MemberTypes.RoleDefault);
		ClearFilter = RegisterOperationMeta(nameof(ClearFilter), OperationOptions.None);
		OnEventProcessingOverrideByPublisherAndEvent =
			RegisterOperationMeta(nameof(OnEventProcessingOverrideByPublisherAndEvent), OperationOptions.None);
	}

	/// <summary>
	/// Getter-only auto-properties can be assigned only in the constructor, so each handle is fixed
	/// once the object is built.
	/// </summary>
	public AttributeMeta OrderType { get; }
	public AttributeMeta Contract { get; }
	public AttributeMeta Definition { get; }
	public AttributeMeta Filter { get; }
	public AttributeMeta FilterValue { get; }
	public AttributeMeta DisplayName { get; }
	public AttributeMeta Table { get; }
	public CollectionMeta UniqueCellValues { get; }
	public AttributeMeta IsFiltered { get; }
	public AttributeMeta MeasureUnit { get; }
	public AttributeMeta PropertyQualifier { get; }
	public OperationMeta ClearFilter { get; }
	public OperationMeta OnEventProcessingOverrideByPublisherAndEvent { get; }
}

/*
 * Describes the metadata of a table property value on top of PropertyValueMeta. The constructor
 * registers five attributes, two collections (Rows and Columns) and one operation, AddRow, and
 * stores each handle in a getter-only property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class TablePropertyValueMeta : PropertyValueMeta
{
	public TablePropertyValueMeta(ObjectType objectType)
		: base(objectType)
	{
		Owner = RegisterAttributeMeta(nameof(Owner), MemberTypes.Role);
		Rows = RegisterCollectionMeta(nameof(Rows));
		Columns = RegisterCollectionMeta(nameof(Columns));
		Qualifier = RegisterAttributeMeta(nameof(Qualifier), MemberTypes.Role);
		// Value and ColumnDatas are registered as Derived, unlike the Role links above them.
		Value = RegisterAttributeMeta(nameof(Value), MemberTypes.Derived);
		ColumnDatas = RegisterAttributeMeta(nameof(ColumnDatas), MemberTypes.Derived);
		// IsNull combines the Attribute and Undefined flags by bitwise or.
		IsNull = RegisterAttributeMeta(nameof(IsNull), MemberTypes.Attribute | MemberTypes.Undefined);
		// AddRow is registered with OperationOptions.Unsafe rather than None.
		AddRow = RegisterOperationMeta(nameof(AddRow), OperationOptions.Unsafe);
	}

	public AttributeMeta Owner { get; }
	public CollectionMeta Rows { get; }
	public CollectionMeta Columns { get; }
	public AttributeMeta Qualifier { get; }
	public AttributeMeta Value { get; }
	public AttributeMeta ColumnDatas { get; }
	public AttributeMeta IsNull { get; }
	public OperationMeta AddRow { get; }
}

/*
 * Describes the metadata of a table object. The constructor registers two attributes, three
 * collections (Columns, Rows and DefaultColumnsPropertyQualifiers) and four operations, all with
 * OperationOptions.None, and stores each returned handle in a getter-only property whose name,
 * through nameof, is also the registered name.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class TableMeta : ApiObjectMeta
{
	public TableMeta(ObjectType objectType)
		: base(objectType)
	{
		ConstraintScope = RegisterAttributeMeta(nameof(ConstraintScope), MemberTypes.Role);
		Columns = RegisterCollectionMeta(nameof(Columns));
		Rows = RegisterCollectionMeta(nameof(Rows));
		// RowsCount is registered as its own plain Attribute, apart from the Rows collection
		// above.
		RowsCount = RegisterAttributeMeta(nameof(RowsCount), MemberTypes.Attribute);
		DefaultColumnsPropertyQualifiers = RegisterCollectionMeta(nameof(DefaultColumnsPropertyQualifiers));
		ApplyFilters = RegisterOperationMeta(nameof(ApplyFilters), OperationOptions.None);
		ApplySorting = RegisterOperationMeta(nameof(ApplySorting), OperationOptions.None);
		ResetFilters = RegisterOperationMeta(nameof(ResetFilters), OperationOptions.None);
		UpdateAsync = RegisterOperationMeta(nameof(UpdateAsync), OperationOptions.None);
	}

	public AttributeMeta ConstraintScope { get; }
	public CollectionMeta Columns { get; }
	public CollectionMeta Rows { get; }
	public AttributeMeta RowsCount { get; }
	public CollectionMeta DefaultColumnsPropertyQualifiers { get; }
	public OperationMeta ApplyFilters { get; }
	public OperationMeta ApplySorting { get; }
	public OperationMeta ResetFilters { get; }
	public OperationMeta UpdateAsync { get; }
}

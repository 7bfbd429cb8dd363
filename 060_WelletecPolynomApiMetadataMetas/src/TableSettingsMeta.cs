/*
 * Describes the metadata of table settings. The constructor registers one collection,
 * TableColumnDefinitions, and nine operations, all with OperationOptions.None, and stores each
 * handle in a getter-only property. Delete, CanDelete, GetColumnPosition and SetColumnPosition are
 * each registered twice: once with the ByTableColumnDefinition suffix and once with the
 * ByPropertyQualifier suffix. Create is registered only in its ByPropertyQualifier form. Because
 * every name comes from nameof, adding a variant means adding a matching property, and its
 * registered name will follow any rename.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class TableSettingsMeta : ApiObjectMeta
{
	public TableSettingsMeta(ObjectType objectType)
		: base(objectType)
	{
		TableColumnDefinitions = RegisterCollectionMeta(nameof(TableColumnDefinitions));
		// nameof still yields only the member name when its argument is split over lines, so the
		// registered name matches the property exactly.
		CreateTableColumnDefinitionByPropertyQualifier = RegisterOperationMeta(
			nameof(
				CreateTableColumnDefinitionByPropertyQualifier),
			OperationOptions.None);
		DeleteTableColumnDefinitionByTableColumnDefinition =
			RegisterOperationMeta(nameof(DeleteTableColumnDefinitionByTableColumnDefinition), OperationOptions.None);
		DeleteTableColumnDefinitionByPropertyQualifier =
			RegisterOperationMeta(nameof(DeleteTableColumnDefinitionByPropertyQualifier), OperationOptions.None);
		CanDeleteTableColumnDefinitionByTableColumnDefinition =
		RegisterOperationMeta(nameof(CanDeleteTableColumnDefinitionByTableColumnDefinition), OperationOptions.None);
		CanDeleteTableColumnDefinitionByPropertyQualifier = RegisterOperationMeta(
			nameof(
				CanDeleteTableColumnDefinitionByPropertyQualifier),
			OperationOptions.None);
		GetColumnPositionByTableColumnDefinition =
			RegisterOperationMeta(nameof(GetColumnPositionByTableColumnDefinition), OperationOptions.None);
		// Only the two SetColumnPosition operations carry AndNewPosition in their names. Their Get
		// counterparts do not.
		SetColumnPositionByTableColumnDefinitionAndNewPosition = RegisterOperationMeta(
			nameof(
				SetColumnPositionByTableColumnDefinitionAndNewPosition),
			OperationOptions.None);
		GetColumnPositionByPropertyQualifier =
			RegisterOperationMeta(nameof(GetColumnPositionByPropertyQualifier), OperationOptions.None);
		SetColumnPositionByPropertyQualifierAndNewPosition = RegisterOperationMeta(
			nameof(
				SetColumnPositionByPropertyQualifierAndNewPosition),
			OperationOptions.None);
	}

	/// <summary>
	/// Operations are declared after the single collection, in the same order the constructor
	/// registers them.
	/// </summary>
	public CollectionMeta TableColumnDefinitions { get; }

	public OperationMeta CreateTableColumnDefinitionByPropertyQualifier { get; }
	public OperationMeta DeleteTableColumnDefinitionByTableColumnDefinition { get; }
	public OperationMeta DeleteTableColumnDefinitionByPropertyQualifier { get; }
	public OperationMeta CanDeleteTableColumnDefinitionByTableColumnDefinition { get; }
	public OperationMeta CanDeleteTableColumnDefinitionByPropertyQualifier { get; }
	public OperationMeta GetColumnPositionByTableColumnDefinition { get; }
	public OperationMeta SetColumnPositionByTableColumnDefinitionAndNewPosition { get; }
	public OperationMeta GetColumnPositionByPropertyQualifier { get; }
	public OperationMeta SetColumnPositionByPropertyQualifierAndNewPosition { get; }
}

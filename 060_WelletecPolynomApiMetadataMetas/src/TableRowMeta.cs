/*
 * Describes the metadata of a table row: an Owner attribute registered as RoleDefault and a Cells
 * collection, each kept in a getter-only property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class TableRowMeta : ApiObjectMeta
{
	public TableRowMeta(ObjectType objectType)
		: base(objectType)
	{
		Owner = RegisterAttributeMeta(nameof(Owner), MemberTypes.RoleDefault);
		Cells = RegisterCollectionMeta(nameof(Cells));
	}

	public AttributeMeta Owner { get; }
	public CollectionMeta Cells { get; }
}

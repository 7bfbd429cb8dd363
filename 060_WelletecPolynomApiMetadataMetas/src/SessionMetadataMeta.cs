/*
 * Describes a session-metadata API object. It registers no attributes or collections, only the
 * single operation GetPropertyDefinitionMetadataByPropertyType, under its own property name.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class SessionMetadataMeta : ApiObjectMeta
{
	public SessionMetadataMeta(ObjectType objectType)
		: base(objectType)
	{
		GetPropertyDefinitionMetadataByPropertyType = RegisterOperationMeta(nameof(GetPropertyDefinitionMetadataByPropertyType), OperationOptions.None);
	}

	public OperationMeta GetPropertyDefinitionMetadataByPropertyType { get; }
}

using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Interface metadata declaring one plain ExternalId attribute, registered by name when the
/// parameterless constructor runs.
/// </summary>
public class IntfAbleToHaveExternalIdMeta : InterfaceMeta, IInterfaceMeta
{
    public IntfAbleToHaveExternalIdMeta()
    {
        ExternalId = RegisterAttributeMeta("ExternalId", MemberTypes.Attribute);
    }

    public AttributeMeta ExternalId { get; }
}

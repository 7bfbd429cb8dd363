using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Interface metadata with one UniqueId attribute, registered by name as plain
/// MemberTypes.Attribute in the constructor.
/// </summary>
public class IntfAbleToHaveUniqueIdMeta : InterfaceMeta, IInterfaceMeta
{
    public IntfAbleToHaveUniqueIdMeta()
    {
        UniqueId = RegisterAttributeMeta("UniqueId", MemberTypes.Attribute);
    }

    public AttributeMeta UniqueId { get; }
}

using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Interface metadata exposing one plain Id attribute; GroupMeta passes an instance to its base.
/// </summary>
public class IntfAbleToHaveIdMeta : InterfaceMeta, IInterfaceMeta
{
    public IntfAbleToHaveIdMeta()
    {
        Id = RegisterAttributeMeta("Id", MemberTypes.Attribute);
    }

    public AttributeMeta Id { get; }
}

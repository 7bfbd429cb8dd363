using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Registers Description as a Role member rather than a plain attribute and exposes the handle
/// through a get-only property.
/// </summary>
public class IntfAbleToHaveDescriptionMeta : InterfaceMeta, IInterfaceMeta
{
    public IntfAbleToHaveDescriptionMeta()
    {
        Description = RegisterAttributeMeta("Description", MemberTypes.Role);
    }

    public AttributeMeta Description { get; }
}

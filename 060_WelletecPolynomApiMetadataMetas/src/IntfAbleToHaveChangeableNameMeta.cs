using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Registers a Name attribute flagged Attribute and Undefined, whereas IntfAbleToHaveNameMeta
/// registers its Name as plain Attribute.
/// </summary>
public class IntfAbleToHaveChangeableNameMeta : InterfaceMeta, IInterfaceMeta
{
    public IntfAbleToHaveChangeableNameMeta()
    {
        Name = RegisterAttributeMeta("Name", MemberTypes.Attribute | MemberTypes.Undefined);
    }

    public AttributeMeta Name { get; }
}

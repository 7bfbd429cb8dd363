using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Interface metadata whose one Name attribute is plain MemberTypes.Attribute, without the
/// Undefined flag.
/// </summary>
public class IntfAbleToHaveNameMeta : InterfaceMeta, IInterfaceMeta
{
    public IntfAbleToHaveNameMeta()
    {
        Name = RegisterAttributeMeta("Name", MemberTypes.Attribute);
    }

    public AttributeMeta Name { get; }
}

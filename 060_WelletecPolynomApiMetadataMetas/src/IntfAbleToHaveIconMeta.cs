using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Interface metadata with one plain IconCode attribute, registered in the constructor and held in
/// a get-only property.
/// </summary>
public class IntfAbleToHaveIconMeta : InterfaceMeta, IInterfaceMeta
{
    public IntfAbleToHaveIconMeta()
    {
        IconCode = RegisterAttributeMeta("IconCode", MemberTypes.Attribute);
    }

    public AttributeMeta IconCode { get; }
}

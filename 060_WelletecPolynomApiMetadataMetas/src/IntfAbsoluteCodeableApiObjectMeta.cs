using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Interface metadata for one AbsoluteCode attribute flagged Attribute and Undefined; each property
/// definition meta here takes an instance.
/// </summary>
public class IntfAbsoluteCodeableApiObjectMeta : InterfaceMeta, IInterfaceMeta
{
    public IntfAbsoluteCodeableApiObjectMeta()
    {
        AbsoluteCode = RegisterAttributeMeta("AbsoluteCode", MemberTypes.Attribute | MemberTypes.Undefined);
    }

    public AttributeMeta AbsoluteCode { get; }
}

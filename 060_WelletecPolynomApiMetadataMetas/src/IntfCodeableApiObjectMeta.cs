using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Interface metadata with one Code attribute flagged Attribute and Undefined, passed into each
/// property definition meta's base constructor.
/// </summary>
public class IntfCodeableApiObjectMeta : InterfaceMeta, IInterfaceMeta
{
    public IntfCodeableApiObjectMeta()
    {
        Code = RegisterAttributeMeta("Code", MemberTypes.Attribute | MemberTypes.Undefined);
    }

    public AttributeMeta Code { get; }
}

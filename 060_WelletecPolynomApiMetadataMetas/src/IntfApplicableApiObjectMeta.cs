using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Interface metadata for an Applicability attribute flagged Attribute and Undefined; GroupMeta
/// registers an instance through RegisterInterface.
/// </summary>
public class IntfApplicableApiObjectMeta : InterfaceMeta, IInterfaceMeta
{
    public IntfApplicableApiObjectMeta()
    {
        Applicability = RegisterAttributeMeta("Applicability", MemberTypes.Attribute | MemberTypes.Undefined);
    }

    public AttributeMeta Applicability { get; }
}

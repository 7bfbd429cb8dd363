using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Interface metadata with no members; its constructor registers nothing.
/// </summary>
public class IntfBaseGroupOwnerMeta : InterfaceMeta, IInterfaceMeta
{
    public IntfBaseGroupOwnerMeta()
    {
    }
}

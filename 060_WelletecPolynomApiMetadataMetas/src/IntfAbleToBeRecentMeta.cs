using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Interface metadata that registers no members; its constructor body is empty.
/// </summary>
public class IntfAbleToBeRecentMeta : InterfaceMeta, IInterfaceMeta
{
    public IntfAbleToBeRecentMeta()
    {
    }
}

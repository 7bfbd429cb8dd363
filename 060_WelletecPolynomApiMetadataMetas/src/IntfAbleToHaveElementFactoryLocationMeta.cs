using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Interface metadata with a single operation, GetElementFactoryLocation, registered with
/// OperationOptions.None and kept in a get-only property.
/// </summary>
public class IntfAbleToHaveElementFactoryLocationMeta : InterfaceMeta, IInterfaceMeta
{
    public IntfAbleToHaveElementFactoryLocationMeta()
    {
        GetElementFactoryLocation = RegisterOperationMeta("GetElementFactoryLocation", OperationOptions.None);
    }

    public OperationMeta GetElementFactoryLocation { get; }
}

/*
 * Interface metadata with a single operation, GetDefaultLocation, registered under its own name
 * with default options.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class IntfLocateableMeta : InterfaceMeta
    {
        public IntfLocateableMeta()
        {
            GetDefaultLocation = RegisterOperationMeta(nameof(GetDefaultLocation));
        }

        public OperationMeta GetDefaultLocation { get; }
    }
}

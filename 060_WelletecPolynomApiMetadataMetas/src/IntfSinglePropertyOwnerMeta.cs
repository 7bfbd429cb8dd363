/*
 * Interface metadata with a single operation, GetPropertyDefinition, registered under its own name
 * with default options.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class IntfSinglePropertyOwnerMeta : InterfaceMeta
    {
        public IntfSinglePropertyOwnerMeta()
        {
            GetPropertyDefinition = RegisterOperationMeta(nameof(GetPropertyDefinition));
        }

        public OperationMeta GetPropertyDefinition { get; }
    }
}

/*
 * Collection metadata adds five operation descriptors to the Identifier attribute it inherits from
 * ApiEntityMeta. The constructor creates each one with RegisterOperationMeta, passing the
 * property's own name and no options, and exposes it through a get-only property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class ApiCollectionMeta : ApiEntityMeta
    {
        public ApiCollectionMeta()
        {
            // nameof keeps each registered name equal to its property name, so renaming a property
            // also renames what gets registered.
            GetCollectionCount = RegisterOperationMeta(nameof(GetCollectionCount));
            GetCollectionRange = RegisterOperationMeta(nameof(GetCollectionRange));
            Contains = RegisterOperationMeta(nameof(Contains));
            Any = RegisterOperationMeta(nameof(Any));
            CreateEnumerator = RegisterOperationMeta(nameof(CreateEnumerator));
        }

        // Operations

        public OperationMeta GetCollectionCount { get; }
        public OperationMeta GetCollectionRange { get; }
        public OperationMeta Contains { get; }
        public OperationMeta Any { get; }
        public OperationMeta CreateEnumerator { get; }
    }
}

/*
 * Interface metadata with one derived attribute, one collection and one operation. CanComment uses
 * MemberTypes.DerivedAttribute. Messages is registered through RegisterCollectionMeta and exposed
 * as a CollectionMeta. CreateComment carries OperationOptions.Unsafe.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class IntfTicketCommentsOwnerMeta : InterfaceMeta
    {
        public IntfTicketCommentsOwnerMeta()
        {
            CanComment = RegisterAttributeMeta(nameof(CanComment), MemberTypes.DerivedAttribute);

            Messages = RegisterCollectionMeta(nameof(Messages));

            CreateComment = RegisterOperationMeta(nameof(CreateComment), OperationOptions.Unsafe);
        }

        // Attributes

        public AttributeMeta CanComment { get; }

        public CollectionMeta Messages { get; }

        // Operations

        public OperationMeta CreateComment { get; }
    }
}

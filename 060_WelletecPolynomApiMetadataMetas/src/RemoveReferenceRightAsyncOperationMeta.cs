/*
 * Async operation metadata bound to ObjectType.RemoveReferenceRightAsyncOperation, with no members
 * of its own.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class RemoveReferenceRightAsyncOperationMeta : AsyncOperationMeta
    {
        public RemoveReferenceRightAsyncOperationMeta()
            : base(ObjectType.RemoveReferenceRightAsyncOperation)
        {
        }
    }
}

/*
 * Async operation metadata that passes ObjectType.AbstractClass as its type and adds no members.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class CommitAsyncOperationMeta : AsyncOperationMeta
    {
        public CommitAsyncOperationMeta()
            : base(ObjectType.AbstractClass)
        {
        }
    }
}

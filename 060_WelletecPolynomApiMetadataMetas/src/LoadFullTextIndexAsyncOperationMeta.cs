/*
 * Async operation metadata bound to ObjectType.LoadFullTextIndexAsyncOperation, with no members of
 * its own.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class LoadFullTextIndexAsyncOperationMeta : AsyncOperationMeta
    {
        public LoadFullTextIndexAsyncOperationMeta()
            : base(ObjectType.LoadFullTextIndexAsyncOperation)
        {
        }
    }
}

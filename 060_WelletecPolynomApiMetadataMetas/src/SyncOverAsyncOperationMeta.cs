/*
 * API object metadata bound to ObjectType.SyncOverAsyncOperation; it derives from ApiObjectMeta
 * directly, not from AsyncOperationMeta.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class SyncOverAsyncOperationMeta : ApiObjectMeta
    {
        public SyncOverAsyncOperationMeta()
            : base(ObjectType.SyncOverAsyncOperation)
        {
        }
    }
}

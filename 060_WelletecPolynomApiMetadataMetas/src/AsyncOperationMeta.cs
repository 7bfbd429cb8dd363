/*
 * Shared base for the async operation metas; it adds nothing and only forwards the operation's
 * ObjectType.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class AsyncOperationMeta : ApiObjectMeta
    {
        public AsyncOperationMeta(ObjectType operationType)
            : base(operationType)
        {
        }
    }
}

/*
 * Describes the ObjectType.UpdateTableAsyncOperation object type as an AsyncOperationMeta that
 * adds no members of its own.
 */
using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class UpdateTableAsyncOperationMeta : AsyncOperationMeta
    {
        public UpdateTableAsyncOperationMeta() : base(ObjectType.UpdateTableAsyncOperation)
        {
        }
    }
}

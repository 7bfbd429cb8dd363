/*
 * Async operation metadata that also registers a Result attribute with MemberTypes.Role instead of
 * the default member type.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class AsyncOperationWithResultMeta : AsyncOperationMeta
    {
        public AsyncOperationWithResultMeta(ObjectType operationType)
            : base(operationType)
        {
            Result = RegisterAttributeMeta(nameof(Result), MemberTypes.Role);
        }

        public Base.AttributeMeta Result { get; }
    }
}

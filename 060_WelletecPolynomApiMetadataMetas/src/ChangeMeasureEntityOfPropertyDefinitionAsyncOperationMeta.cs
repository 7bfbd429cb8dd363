/*
 * Async operation metadata bound to
 * ObjectType.ChangeMeasureEntityOfPropertyDefinitionAsyncOperation; it registers nothing beyond
 * what its base classes register.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class ChangeMeasureEntityOfPropertyDefinitionAsyncOperationMeta : AsyncOperationMeta
    {
        public ChangeMeasureEntityOfPropertyDefinitionAsyncOperationMeta()
            : base(ObjectType.ChangeMeasureEntityOfPropertyDefinitionAsyncOperation)
        {
        }
    }
}

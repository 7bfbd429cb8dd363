/*
 * Entity metadata registers one attribute, Identifier, in its constructor, so every derived meta
 * carries it.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class ApiEntityMeta : Base.ClassMeta
    {
        public ApiEntityMeta()
        {
            Identifier = RegisterAttributeMeta(nameof(Identifier));
        }

        public Base.AttributeMeta Identifier { get; }
    }
}

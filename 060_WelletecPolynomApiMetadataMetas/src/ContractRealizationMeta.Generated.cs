/*
 * Registers two derived attribute metas for one object type: OwnPropertyValues and its Enabled
 * companion. Unlike most metas here, it takes only the ObjectType and registers no interfaces.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class ContractRealizationMeta : ApiObjectMeta
    {
        public ContractRealizationMeta(ObjectType objectType) : base(objectType)
        {
            OwnPropertyValues = RegisterAttributeMeta(nameof(OwnPropertyValues), MemberTypes.DerivedAttribute);
            OwnPropertyValuesEnabled = RegisterAttributeMeta(nameof(OwnPropertyValuesEnabled), MemberTypes.DerivedAttribute);
        }

        public AttributeMeta OwnPropertyValues { get; }
        public AttributeMeta OwnPropertyValuesEnabled { get; }
    }
}

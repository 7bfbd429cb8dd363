/*
 * Describes an API object of type AppointedConcept; the constructor registers two derived
 * attributes with the base class and keeps their metas in read-only properties.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class AssignedConceptMeta : ApiObjectMeta
    {
        public AssignedConceptMeta()
            : base(ObjectType.AppointedConcept)
        {
            // These get-only properties can be assigned only here, in the constructor.
            OwnPropertyValues = RegisterAttributeMeta("OwnPropertyValues", MemberTypes.DerivedAttribute);
            OwnPropertyValuesEnabled = RegisterAttributeMeta("OwnPropertyValuesEnabled", MemberTypes.DerivedAttribute);
        }

        public AttributeMeta OwnPropertyValues { get;}
        public AttributeMeta OwnPropertyValuesEnabled { get;}
    }
}

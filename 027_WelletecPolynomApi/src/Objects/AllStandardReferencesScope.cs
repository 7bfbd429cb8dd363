/*
 * Represents the all-standard-references scope for the object whose id the constructor receives.
 */
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
    internal class AllStandardReferencesScope : PropertyOwnerScope
    {
        public AllStandardReferencesScope(int objectId) : base(Meta.AllStandardReferences, objectId) { }
    }
}

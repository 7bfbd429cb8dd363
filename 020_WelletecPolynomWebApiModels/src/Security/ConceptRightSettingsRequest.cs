/*
 * Adds a StructureConceptRight to the inherited group identifier and concept id.
 */
using Welletec.Polynom.Web.Api.Data.Security;

namespace Welletec.Polynom.Web.Api.Models.Security
{
    public class ConceptRightSettingsRequest:GroupConceptsEditRequest
    {
        public StructureConceptRight Right { get; set; }
    }
}

/*
 * Behavior hooks for a stored concept right: resetting its unique-columns hash and getting its
 * IConcept.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    public interface IStructureConceptRightStorableBehavior
    {
        void ResetUniqueColumnsHash();

        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.IConcept GetConcept();
    }
}

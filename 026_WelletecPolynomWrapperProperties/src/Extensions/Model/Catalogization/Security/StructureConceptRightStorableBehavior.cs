/*
 * Adds behavior to a stored structure concept right: it finds the concept through the right's
 * owning security and recomputes the right's uniqueness hashes.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    public class StructureConceptRightStorableBehavior : IStructureConceptRightStorableBehavior
    {
        private readonly IStructureConceptRightStorable _structureConceptRightStorable;

        public StructureConceptRightStorableBehavior(IStructureConceptRightStorable structureConceptRightStorable)
        {
            _structureConceptRightStorable = structureConceptRightStorable;
        }

        /// <summary>
        /// Reads the concept from the owning security, not from the right itself.
        /// </summary>
        public Concepts.IConcept GetConcept()
        {
            return _structureConceptRightStorable.Security.Concept;
        }

        public void ResetUniqueColumnsHash()
        {
            // The hash combines the subject identifier and the security identifier, so it
            // identifies the subject and security pair; both Hash and BigHash are written back to
            // the storable, replacing any earlier values.
            var hash = Wrapper.Common.Extensions.Model.MetaInformation.Common.MultiColumnUniquenessHashCalculator.GetMultiColumnsUniquenessHash(new object[] { _structureConceptRightStorable.Subject.Identifier, _structureConceptRightStorable.Security.Identifier });
            _structureConceptRightStorable.Hash = hash.Hash;
            _structureConceptRightStorable.BigHash = hash.BigHash;
        }
    }
}

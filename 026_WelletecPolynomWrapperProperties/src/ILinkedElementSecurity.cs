/*
 * Declares internal parameterless notifications for added or removed concept and reference rights,
 * plus a recalculation of concept rights.
 */
namespace Welletec.Polynom.Wrapper.Properties
{
    internal interface ILinkedElementSecurity
    {
        void AddedConceptRight();
        void RemovedConceptRight();
        void AddedReferenceRight();
        void RemovedReferenceRight();
        void RecalculateConceptRights();
    }
}

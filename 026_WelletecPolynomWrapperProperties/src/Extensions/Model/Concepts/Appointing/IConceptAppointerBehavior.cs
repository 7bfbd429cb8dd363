/*
 * Declares the behavior object that IConceptsPackageFactory.CreateConceptAppointerBehavior builds
 * for one IConceptAppointer. Most of its members have the same signatures as members of
 * IConceptAppointer. Four members have no IConceptAppointer counterpart: SetNewSuperAppointing,
 * DeriveEffectiveAppointedConcepts, SubscribeEffectiveAppointedConcepts and CopyAppointedConcepts.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing
{
    public interface IConceptAppointerBehavior
    {
        bool IsReverseOrder { get; set; }

        /// <summary>
        /// The six collections match the same-named collections on IConceptAppointer in element
        /// type.
        /// </summary>
        IModelCollection<IAppointedConcept> AppointedConcepts { get; }
        IModelCollection<IAppointedConcept> AllAppointedConcepts { get; }
        IModelCollection<IConcept> Concepts { get; }
        IModelCollection<IAppointedConcept> CustomizedAppointedConcept { get; }
        IModelCollection<IAppointedConcept> EffectiveAppointedConcepts { get; }
        IModelCollection<IOverlappedAppointedConcept> OverlappedAppointedConceptData { get; }

        void SetNewSuperAppointing(IConceptAppointer newSuperAppointer);

        /// <summary>
        /// remove defaults to false, the same default as IConceptAppointer.RemoveOverlapped.
        /// </summary>
        void RemoveOverlapped(IAppointedConcept appointedConcept, bool remove = false);

        /// <summary>
        /// Returns a plain sequence, whereas EffectiveAppointedConcepts is exposed as a model
        /// collection.
        /// </summary>
        IEnumerable<IAppointedConcept> DeriveEffectiveAppointedConcepts();

        IAppointedConcept AddConcept(IConcept concept, AppointedConceptOptions options);

        bool RemoveConcept(IConcept concept);

        /// <summary>
        /// Returns the publishers as a list of IPublisher rather than as appointed concepts.
        /// </summary>
        IList<IPublisher> SubscribeEffectiveAppointedConcepts();

        IEnumerable<IConcept> GetAutoAppointedConcepts();

        void CopyAppointedConcepts(IConceptAppointer copyOfTheConceptAppointer);

        void MoveAppointedConcept(IAppointedConcept appointedConcept);

        void AddOverlapped(IAppointedConcept appointedConcept, bool useSort);

        IList<IConcept> GetPredefinedConcepts();

        /// <summary>
        /// On IConceptAppointer, the same signature accepts only customized concepts owned by that
        /// appointer.
        /// </summary>
        int CustomizedAppointedConceptIndexOf(IAppointedConcept appointedConcept);

        void CustomizedAppointedConceptMove(int oldIndex, int index);

        /// <summary>
        /// Ensure, Get and Remove form a triplet per role; the customized variants below take an
        /// appointed concept instead of a concept.
        /// </summary>
        IAppointedConcept EnsureRoleConcept(IConcept concept);

        IAppointedConcept GetRoleConcept(IConcept concept);

        bool RemoveRoleConcept(IConcept concept);

        IOverlappedAppointedConcept EnsureRoleCustomizedAppointedConcept(IAppointedConcept appointedConcept);

        IOverlappedAppointedConcept GetOverlappedAppointedConcept(IAppointedConcept appointedConcept);

        bool RemoveRoleCustomizedAppointedConcept(IAppointedConcept appointedConcept);

        int AppointedConceptDataIndexOf(IAppointedConcept appointedConcept);

        void AppointedConceptDataMove(int oldPosition, int newPosition);

        IAppointedConcept GetAppointedConcept(IConcept concept);

        /// <summary>
        /// A separate entry point from RemoveConcept, with the same argument and bool result.
        /// </summary>
        bool RemoveConceptAndItsOwnRealizations(IConcept concept);
    }
}

/*
 * Contract for managing access rights within an object space. It holds the list of subjects and
 * addresses rights linking a subject to an object, to a named member of an object, or to a source
 * link tagged by a Guid. It also keeps default rights per object, per class and per member. The
 * Calculate methods return a resulting Right or RightInfo instead of a single stored entry. Most
 * operations come as a pair: one overload takes a CoreObjectIdentifier and the other takes an
 * IAccessControlObject. The interface also carries a settable owner, an administration session and
 * a transaction entry point.
 */
namespace Welletec.Polynom.Engine.Core.Interfaces
{
    using System;
    using System.Collections.Generic;

    using Welletec.Polynom.Engine.Concurrency.Interfaces;
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Engine.Common.Interfaces;
    using Welletec.Polynom.Engine.Concurrency.Package;
    using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
    using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;

    public interface IAccessControlManager : IConcurrencySubItem, IIdentificable, IDisposable
    {
        IObjectSpace Owner { get; set; }
        bool IsAdministrationSession { get; }
        /// <summary>
        /// Beginning and ending an administration session are separate calls, and
        /// IsAdministrationSession reports which state is current.
        /// </summary>
        void BeginAdministrationSession();
        void EndAdministrationSession();
        IAccessControlTransaction BeginTransaction();
        void AddSubject(IAccessControlSubject subject);
        /// <summary>
        /// AssignSubjects takes a whole list where AddSubject takes one subject; either way, the
        /// subjects are read back through the read-only Subjects list.
        /// </summary>
        void AssignSubjects(IList<IAccessControlSubject> subjects);
        IReadOnlyList<IAccessControlSubject> Subjects { get; }
        IAccessControlSubject GetSubject(CoreObjectIdentifier subjectId);
        void SetDeletedObjects(IList<CoreObjectIdentifier> deletedObjects);

        /// <summary>
        /// These return maps from CoreObjectIdentifier to Right for a single object, given either
        /// its identifier or the object itself.
        /// </summary>
        Dictionary<CoreObjectIdentifier, Right> GetRights(CoreObjectIdentifier objectId);
        Dictionary<CoreObjectIdentifier, Right> GetRights(IAccessControlObject obj);
        Dictionary<CoreObjectIdentifier, Right> GetAllRights(IAccessControlObject obj);
        void RemoveAllRights(IAccessControlObject obj);
        void RemoveAllRights(IAccessControlSubject subject);

        // Расчет прав
        Right CalculateRight(CoreObjectIdentifier objectId);
        /// <summary>
        /// This overload works from explicit permissions per subject and a fallback default right,
        /// rather than reading them from an object.
        /// </summary>
        Right CalculateRight(Dictionary<IAccessControlSubject, Right> permissions, Right defaultRight);
        Right CalculateRight(IAccessControlObject obj);
        Right CalculateMemberRight(CoreObjectIdentifier objectId, string memberName);
        Right CalculateMemberRight(IAccessControlObject obj, string memberName);
        Right CalculateSourceLinkRight(Guid tag, IAccessControlObject obj);
        /// <summary>
        /// The batch forms return a RightInfo for each identifier instead of a bare Right; the
        /// second form narrows the calculation to one member name.
        /// </summary>
        Dictionary<CoreObjectIdentifier, RightInfo> CalculateRight(IReadOnlyCollection<CoreObjectIdentifier> identifiers);
        Dictionary<CoreObjectIdentifier, RightInfo> CalculateRight(IReadOnlyCollection<CoreObjectIdentifier> identifiers, string memberName);

        /// <summary>
        /// ResetAll and FetchAll take no object or subject, so they act on the manager as a whole.
        /// </summary>
        void ResetAll();
        void FetchAll();

        /// <summary>
        /// Per-subject entries: Get, Set and Remove address the right that one subject holds on one
        /// object.
        /// </summary>
        Right GetRight(IAccessControlSubject subject, CoreObjectIdentifier objectId);
        Right GetRight(IAccessControlSubject subject, IAccessControlObject obj);
        void SetRight(IAccessControlSubject subject, IAccessControlObject obj, Right right);
        void RemoveRight(IAccessControlSubject subject, IAccessControlObject obj);

        /// <summary>
        /// The member-level counterparts add a member name to the subject and object pair.
        /// </summary>
        Right GetMemberRight(IAccessControlSubject subject, IAccessControlObject obj, string memberName);
        Right GetMemberRight(IAccessControlSubject subject, CoreObjectIdentifier objectId, string memberName);
        Dictionary<CoreObjectIdentifier, Right> GetMemberRights(IAccessControlObject obj, string memberName);
        Dictionary<CoreObjectIdentifier, Right> GetMemberRights(CoreObjectIdentifier objectId, string memberName);
        void SetMemberRight(IAccessControlSubject subject, IAccessControlObject obj, string memberName, Right right);
        void RemoveMemberRight(IAccessControlSubject subject, IAccessControlObject obj, string memberName);

        /// <summary>
        /// Default rights here attach to a single object rather than to a subject.
        /// </summary>
        Right GetDefaultRight(CoreObjectIdentifier objectId);
        Right GetDefaultRight(IAccessControlObject obj);
        void SetDefaultRight(IAccessControlObject obj, Right right);
        void RemoveDefaultRight(IAccessControlObject obj);

        /// <summary>
        /// Class defaults accept an int class id for Get and Set but a short for Remove, and each
        /// also has an IRunTimeClass overload.
        /// </summary>
        Right GetDefaultRightForClass(int classId);
        Right GetDefaultRightForClass(IRunTimeClass cls);
        void SetDefaultRightForClass(int classId, Right right);
        void SetDefaultRightForClass(IRunTimeClass cls, Right right);
        void RemoveDefaultRightForClass(short classId);
        void RemoveDefaultRightForClass(IRunTimeClass cls);


        Right GetDefaultMemberRight(IAccessControlObject obj, string memberName);
        Right GetDefaultMemberRight(CoreObjectIdentifier objectId, string memberName);
        void SetDefaultMemberRight(IAccessControlObject obj, string memberName, Right right);
        void RemoveDefaultMemberRight(IAccessControlObject obj, string memberName);

        Right GetDefaultMemberRightForClass(IRunTimeClass cls, string memberName);
        Right GetDefaultMemberRightForClass(int classId, string memberName);
        void SetDefaultMemberRightForClass(IRunTimeClass cls, string memberName, Right right);
        void SetDefaultMemberRightForClass(short classId, string memberName, Right right);
        void RemoveDefaultMemberRightFromClass(IRunTimeClass cls, string memberName);
        void RemoveDefaultMemberRightFromClass(short classId, string memberName);

        // Out links
        // Get all references by specified link to specified object
        List<CoreObjectIdentifier> GetLinkReferences(Guid tag, CoreObjectIdentifier obj);
        /// <summary>
        /// Source-link rights are keyed by a Guid tag together with the object; the
        /// RemoveSourceLinkRights overload without a tag takes only the object.
        /// </summary>
        Dictionary<CoreObjectIdentifier, Right> GetAllSourceLinkRights(Guid tag, IAccessControlObject obj);
        Right GetSourceLinkRight(Guid tag, IAccessControlSubject subject, CoreObjectIdentifier objectId);
        Right GetSourceLinkRight(Guid tag, IAccessControlSubject subject, IAccessControlObject obj);
        void SetSourceLinkRight(Guid tag, IAccessControlSubject subject, IAccessControlObject obj, Right right);
        void RemoveSourceLinkRight(Guid tag, IAccessControlSubject subject, IAccessControlObject obj);
        void RemoveSourceLinkRights(Guid tag, IAccessControlObject obj);
        void RemoveSourceLinkRights(IAccessControlObject obj);
    }
}

/*
 * Exposes access-control operations on subjects, objects, class defaults, members and source links
 * by passing each call to one AccessControlRepository built in the constructor. Rights queries and
 * edits go straight to the repository. Incoming update packages go through an
 * AccessControlUpdateHelper that wraps the same repository, so applied changes reach the state
 * that later queries read. Transactions and conflict checks are served by the repository's
 * transaction manager. A private monitor lock lets callers serialize their own work on the
 * manager, and Dispose passes teardown to the repository.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.AccessControl;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Concurrency;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Tools.Log;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Welletec.Polynom.Engine.Core.AccessControl
{
    /// <summary>
    /// Adds no rights logic of its own: apart from the lock methods and parameterless Update, every
    /// member forwards to the repository or its transaction manager, sometimes after converting
    /// arguments.
    /// </summary>
    internal class AccessControlManager : IAccessControlManager
    {
        /// <summary>
        /// The repository is created first because the update helper takes it as an argument. The
        /// repository also receives this instance, so it is handed a manager that is not yet fully
        /// constructed; UpdateHelper is still unset when the repository's constructor runs.
        /// </summary>
        public AccessControlManager(IDriver driver, ISubscriptionsManager subscriptionsManager)
        {
            ObjectId = 1;
            Repository = new AccessControlRepository(driver, this, subscriptionsManager);
            UpdateHelper = new AccessControlUpdateHelper(Repository);
        }

        /// <summary>
        /// Serves only Lock, Unlock and TryLock; none of the other methods in this class take it.
        /// Callers must release it on the thread that acquired it, because Monitor.Exit throws
        /// SynchronizationLockException when the calling thread does not hold the lock.
        /// </summary>
        private readonly object _locker = new object();

        /// <summary>
        /// Read through the repository on every access instead of being cached, so it always
        /// matches the repository's current transaction manager.
        /// </summary>
        private AccessControlTransactionManager TransactionManager => Repository?.TransactionManager;

        private AccessControlUpdateHelper UpdateHelper { get; }

        private AccessControlRepository Repository { get; }

        /// <summary>
        /// Target of the parameterless Update; while it is null, that call does nothing.
        /// </summary>
        public IObjectSpace Owner { get; set; }

        public bool IsAdministrationSession => Repository?.IsAdministrationSession ?? false;

        public void BeginAdministrationSession() => Repository?.BeginAdministrationSession();

        public void EndAdministrationSession() => Repository?.EndAdministrationSession();

        /// <summary>
        /// Assigned once in the constructor, so every instance reports the same ObjectId of 1.
        /// </summary>
        public int ObjectId { get; }

        /// <summary>
        /// A constant, returned unchanged by every instance.
        /// </summary>
        public short TypeId { get { return -1; } }

        public void Lock() => Monitor.Enter(_locker);

        public void Unlock() => Monitor.Exit(_locker);

        /// <summary>
        /// Returns false if the lock is not obtained within the timeout, and only a true result
        /// must be paired with Unlock. Monitor is reentrant, so a thread that already holds the
        /// lock gets true at once and must then call Unlock once per successful acquisition.
        /// </summary>
        public bool TryLock(TimeSpan time)
        {
            return Monitor.TryEnter(_locker, time);
        }

        public bool PostUpdateCheckConflict(UpdatePackage package)
        {
            return false;
        }

        /// <summary>
        /// The logChanges flag is accepted for the interface but not passed on; the repository's
        /// transaction manager decides alone whether the package conflicts.
        /// </summary>
        public bool PreUpdateCheckConflict(UpdatePackage package, bool logChanges = true)
        {
            return Repository.TransactionManager.PreUpdateCheckConflict(package);
        }

        /// <summary>
        /// Returns true or throws, never false: a package that is not an AccessControlUpdatePackage
        /// fails the cast with InvalidCastException, and any error from the helper is logged and
        /// then rethrown. The bare throw keeps the original stack trace.
        /// </summary>
        public bool Update(UpdatePackage package, bool logChanges = true)
        {
            try
            {
                var accessControlPackage = (AccessControlUpdatePackage)package;
                UpdateHelper.Update(accessControlPackage);
                return true;
            }
            catch (Exception e)
            {
                Logger.Current.Error(e);
                throw;
            }
        }

        public void Update()
        {
            // Pushes the update to the owning object space and leaves the repository untouched;
            // nothing happens when Owner is null.
            Owner?.Update();
        }

        public void SetDeletedObjects(IList<CoreObjectIdentifier> deletedObjects)
        {
            // Hands the identifiers to the transaction manager without filtering them or copying
            // the list.
            Repository.TransactionManager.SetDeletedObjects(deletedObjects);
        }

        public IReadOnlyList<IAccessControlSubject> Subjects => Repository.Subjects;

        public void AddSubject(IAccessControlSubject subject)
        {
            Repository.AddSubject(subject);
        }

        /// <summary>
        /// Adds the subjects one at a time, in list order. If one add throws, the subjects before
        /// it stay added. A null list throws before anything is added.
        /// </summary>
        public void AddSubjects(IList<IAccessControlSubject> subjects)
        {
            foreach (var subject in subjects)
                Repository.AddSubject(subject);
        }

        /// <summary>
        /// Not atomic: all subjects are cleared first, so if an add fails partway, the manager
        /// holds only the subjects added before the failure.
        /// </summary>
        public void AssignSubjects(IList<IAccessControlSubject> subjects)
        {
            RemoveAllSubjects();
            AddSubjects(subjects);
        }

        public void RemoveAllSubjects()
        {
            Repository.ClearSubjects();
        }

        public IAccessControlSubject GetSubject(CoreObjectIdentifier subjectId)
        {
            return Repository.GetSubject(subjectId);
        }

        public IAccessControlTransaction BeginTransaction()
        {
            // The cast throws InvalidCastException if the transaction manager returns a
            // transaction of any other type.
            return (AccessControlTransaction)TransactionManager.BeginTransaction();
        }

        public Right CalculateRight(CoreObjectIdentifier objectId)
        {
            return Repository.CalculateRight(objectId);
        }

        public Right CalculateRight(IAccessControlObject obj)
        {
            return Repository.CalculateRight(obj);
        }

        public Right CalculateRight(Dictionary<IAccessControlSubject, Right> permissions, Right defaultRight)
        {
            return Repository.CalculateRight(permissions, defaultRight);
        }

        public Right CalculateMemberRight(CoreObjectIdentifier objectId, string memberName)
        {
            return Repository.CalculateMemberRight(objectId, memberName);
        }

        public Right CalculateMemberRight(IAccessControlObject obj, string memberName)
        {
            return Repository.CalculateMemberRight(obj, memberName);
        }

        public Dictionary<CoreObjectIdentifier, RightInfo> CalculateRight(IReadOnlyCollection<CoreObjectIdentifier> identifiers)
        {
            // Copies the identifiers into a HashSet so duplicates are computed once; for example,
            // input [A, B, A] is sent as {A, B}, and the result has two entries. The member-name
            // overload below passes its collection as given.
            return Repository.CalculateRight(new HashSet<CoreObjectIdentifier>(identifiers));
        }

        public Dictionary<CoreObjectIdentifier, RightInfo> CalculateRight(IReadOnlyCollection<CoreObjectIdentifier> identifiers, string memberName)
        {
            return Repository.CalculateRight(identifiers, memberName);
        }

        public void ResetAll()
        {
        }

        public void FetchAll()
        {
            Repository.FetchAll();
        }

        public Right CalculateSourceLinkRight(Guid tag, IAccessControlObject obj)
        {
            return Repository.CalculateSourceLinkRight(tag, obj);
        }

        public Dictionary<CoreObjectIdentifier, Right> GetRights(CoreObjectIdentifier objectId)
        {
            return Repository.GetRights(objectId);
        }

        public Dictionary<CoreObjectIdentifier, Right> GetRights(IAccessControlObject obj)
        {
            return Repository.GetRights(obj);
        }

        public Dictionary<CoreObjectIdentifier, Right> GetAllRights(IAccessControlObject obj)
        {
            return Repository.GetRights(obj);
        }

        public void RemoveAllRights(IAccessControlObject obj)
        {
            Repository.RemoveAllRights(obj);
        }

        public void RemoveAllRights(IAccessControlSubject subject)
        {
            Repository.RemoveAllRights(subject);
        }

        public Right GetDefaultRight(CoreObjectIdentifier objectId)
        {
            // Unlike the object overload, the identifier form passes true to the repository
            // explicitly; the object form relies on the repository's own overload.
            return Repository.GetDefaultRight(objectId, true);
        }

        public Right GetDefaultRight(IAccessControlObject obj)
        {
            return Repository.GetDefaultRight(obj);
        }

        public void SetDefaultRight(IAccessControlObject obj, Right right)
        {
            // Forwards to SetDefaultRight2, not a method named SetDefaultRight, so changes to
            // default-right storage must be traced through that method.
            Repository.SetDefaultRight2(obj, right);
        }

        public void RemoveDefaultRight(IAccessControlObject obj)
        {
            Repository.RemoveDefaultRight(obj);
        }

        public Right GetDefaultRightForClass(int classId)
        {
            return Repository.GetDefaultClassRight(classId);
        }

        public Right GetDefaultRightForClass(IRunTimeClass cls)
        {
            // Every IRunTimeClass overload uses the class's ShortClassId, so a null class throws
            // NullReferenceException before the repository is called. Get and set also accept an
            // int class id, while the remove overloads take a short.
            return Repository.GetDefaultClassRight(cls.ShortClassId);
        }

        public void SetDefaultRightForClass(int classId, Right right)
        {
            // Every class-level write and remove in this class passes true as its final repository
            // argument.
            Repository.SetDefaultClassRight(classId, right, true);
        }

        public void SetDefaultRightForClass(IRunTimeClass cls, Right right)
        {
            Repository.SetDefaultClassRight(cls.ShortClassId, right, true);
        }

        public void RemoveDefaultRightForClass(IRunTimeClass cls)
        {
            Repository.RemoveDefaultClassRight(cls.ShortClassId, true);
        }

        public void RemoveDefaultRightForClass(short classId)
        {
            Repository.RemoveDefaultClassRight(classId, true);
        }

        public Right GetRight(IAccessControlSubject subject, CoreObjectIdentifier objectId)
        {
            // Reads identify the subject by the CoreObjectIdentifier made from it, while SetRight
            // and RemoveRight pass the subject object itself.
            return Repository.GetRight(CoreObjectIdentifier.Create(subject), objectId);
        }

        public Right GetRight(IAccessControlSubject subject, IAccessControlObject obj)
        {
            return Repository.GetRight(CoreObjectIdentifier.Create(subject), obj);
        }

        public void SetRight(IAccessControlSubject subject, IAccessControlObject obj, Right right)
        {
            Repository.SetRight(subject, obj, right);
        }

        public void RemoveRight(IAccessControlSubject subject, IAccessControlObject obj)
        {
            Repository.RemoveRight(subject, obj);
        }

        public void SetMemberRight(IAccessControlSubject subject, IAccessControlObject obj, String memberName, Right right)
        {
            Repository.SetMemberRight(subject, obj, memberName, right);
        }

        public Right GetMemberRight(IAccessControlSubject subject, IAccessControlObject obj, String memberName)
        {
            return Repository.GetMemberRight(CoreObjectIdentifier.Create(subject), obj, memberName);
        }

        public Right GetMemberRight(IAccessControlSubject subject, CoreObjectIdentifier objectId, String memberName)
        {
            return Repository.GetMemberRight(CoreObjectIdentifier.Create(subject), objectId, memberName);
        }

        public Dictionary<CoreObjectIdentifier, Right> GetMemberRights(IAccessControlObject obj, String memberName)
        {
            return Repository.GetMemberRights(obj, memberName);
        }

        public Dictionary<CoreObjectIdentifier, Right> GetMemberRights(CoreObjectIdentifier objectId, String memberName)
        {
            return Repository.GetMemberRights(objectId, memberName);
        }

        public void RemoveMemberRight(IAccessControlSubject subject, IAccessControlObject obj, String memberName)
        {
            Repository.RemoveMemberRight(subject, obj, memberName);
        }

        public void SetDefaultMemberRight(IAccessControlObject obj, String memberName, Right right)
        {
            Repository.SetDefaultMemberRight(obj, memberName, right);
        }

        public Right GetDefaultMemberRight(IAccessControlObject obj, String memberName)
        {
            return Repository.GetDefaultMemberRight(obj, memberName);
        }

        public Right GetDefaultMemberRight(CoreObjectIdentifier objectId, String memberName)
        {
            return Repository.GetDefaultMemberRight(objectId, memberName, true);
        }

        public void RemoveDefaultMemberRight(IAccessControlObject obj, String memberName)
        {
            Repository.RemoveDefaultMemberRight(obj, memberName);
        }

        public Right GetDefaultMemberRightForClass(IRunTimeClass cls, String memberName)
        {
            // This overload calls GetDefaultClassMemberRight, while the int overload below calls
            // GetDefaultClassMemberRight2, so the two forms can follow different repository paths.
            return Repository.GetDefaultClassMemberRight(cls.ShortClassId, memberName);
        }

        public Right GetDefaultMemberRightForClass(int classId, String memberName)
        {
            return Repository.GetDefaultClassMemberRight2(classId, memberName);
        }

        public void SetDefaultMemberRightForClass(IRunTimeClass cls, String memberName, Right right)
        {
            Repository.SetDefaultClassMemberRight(cls.ShortClassId, memberName, right, true);
        }

        public void SetDefaultMemberRightForClass(short classId, String memberName, Right right)
        {
            Repository.SetDefaultClassMemberRight(classId, memberName, right, true);
        }

        public void RemoveDefaultMemberRightFromClass(IRunTimeClass cls, String memberName)
        {
            Repository.RemoveDefaultClassMemberRight(cls.ShortClassId, memberName, true);
        }

        public void RemoveDefaultMemberRightFromClass(short classId, String memberName)
        {
            Repository.RemoveDefaultClassMemberRight(classId, memberName, true);
        }

        public List<CoreObjectIdentifier> GetLinkReferences(Guid tag, CoreObjectIdentifier obj)
        {
            return new List<CoreObjectIdentifier>();
        }

        public Dictionary<CoreObjectIdentifier, Right> GetAllSourceLinkRights(Guid tag, IAccessControlObject obj)
        {
            // The public signature puts the tag first, but the repository takes the object first
            // and the tag last; keep this order in mind when adding source-link overloads.
            return Repository.GetAllSourceLinkRights(obj, tag);
        }

        public Right GetSourceLinkRight(Guid tag, IAccessControlSubject subject, CoreObjectIdentifier objectId)
        {
            // Source-link reads follow the same pattern as plain rights: the subject is converted
            // to its identifier, and the object is passed as an identifier or as the object.
            return Repository.GetSourceLinkRight(CoreObjectIdentifier.Create(subject), objectId, tag);
        }

        public Right GetSourceLinkRight(Guid tag, IAccessControlSubject subject, IAccessControlObject obj)
        {
            return Repository.GetSourceLinkRight(CoreObjectIdentifier.Create(subject), obj, tag);
        }

        public void SetSourceLinkRight(Guid tag, IAccessControlSubject subject, IAccessControlObject obj, Right right)
        {
            Repository.SetSourceLinkRight(subject, obj, tag, right);
        }

        public void RemoveSourceLinkRights(IAccessControlObject obj)
        {
            // Calls the repository's removal with the object only. The overload below also passes
            // the tag, and the one after it adds the subject.
            Repository.RemoveSourceLinkRight(obj);
        }

        public void RemoveSourceLinkRights(Guid tag, IAccessControlObject obj)
        {
            Repository.RemoveSourceLinkRight(obj, tag);
        }

        public void RemoveSourceLinkRight(Guid tag, IAccessControlSubject subject, IAccessControlObject obj)
        {
            Repository.RemoveSourceLinkRight(subject, obj, tag);
        }

        public void Dispose()
        {
            // Disposes only the repository; the monitor lock is left as it is, so a lock still
            // held by a caller is not released.
            Repository?.Dispose();
        }
    }
}

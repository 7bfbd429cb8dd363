/*
 * Contract for an object held by a core object manager. Beyond access control, publishing and
 * subscription membership, it reports its run-time class, storage type and validity, and offers
 * switches between persistent, transient and permanent storage. It also prepares and performs
 * deletion and reads or writes member values, either through an IRunTimeClassifierMember or by
 * name.
 */
namespace Welletec.Polynom.Engine.Core.Interfaces
{
    using System;
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Engine.Core.Entity;
    using Welletec.Polynom.Engine.Concurrency.Package;
    using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

    public interface ICoreObject : IAccessControlObject, IPublisher, ISubscriptionMember
    {
        ICoreObjectManager ObjectManager { get; }
        IRunTimeClass TypeInfo { get; }
        CoreObjectStorageType StorageType { get; }
        bool IsValid { get; }
        bool IsPersistent { get; }
        bool IsTransient { get; }
        bool IsPermanent { get; }

        void MakePersistent(bool includeByRoles);
        WeakReference<ICoreObject> AsWeakReference { get; }
        void MakeTransient();
        void SetPermanent();
        void PrepareDelete();
        void PrivateDelete();
        bool IsThereConflict();

        Right GetMemberRight(IRunTimeClassifierMember member);
        object GetMemberValue(IRunTimeClassifierMember member);
        void SetMemberValue(IRunTimeClassifierMember member, object value);
        object GetMemberValue(string memberName);
        void SetMemberValue(string memberName, object value);
        /// <summary>
        /// Both GetMemberReference overloads default fetch to true, so a caller must pass false
        /// explicitly to change it.
        /// </summary>
        CoreObjectIdentifier GetMemberReference(string memberName, bool fetch = true);
        CoreObjectIdentifier GetMemberReference(IRunTimeRole role, bool fetch = true);
    }
}

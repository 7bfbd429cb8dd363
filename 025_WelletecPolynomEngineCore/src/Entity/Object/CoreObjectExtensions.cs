/*
 * Extension helpers that let code holding an ICoreObject reach the concrete CoreObject and its
 * Manager for locking, state changes, member lookup by name, index or association end, value
 * reads, identifiers and change tracking. Most helpers cast the owner to CoreObject, so they throw
 * InvalidCastException for any other ICoreObject implementation. The SetState overloads build on
 * each other. The plain one switches the state. The writeChange one adds change tracking after a
 * successful switch. The two outer ones add a state-changed notification that carries the state
 * read before the change.
 */
using System;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Engine.Core.Entity.Object
{
    internal static class CoreObjectExtensions
    {
        #region Methods

        /// <summary>
        /// Delegates to the owner's Manager, as Unlock does, so locking happens at the level of the
        /// manager that holds the object.
        /// </summary>
        public static void Lock(this ICoreObject owner)
        {
            ((CoreObject)owner).Manager.Lock();
        }

        public static void Unlock(this ICoreObject owner)
        {
            ((CoreObject)owner).Manager.Unlock();
        }

        /// <summary>
        /// Dispatches on the target state. Five states go to dedicated setters, and their boolean
        /// result is returned. Any other state, such as the New or Loaded that CoreObjectFactory
        /// passes in, is written directly and always reports success.
        /// </summary>
        public static bool SetState(this ICoreObject owner, ObjectState state)
        {
            switch (state)
            {
                case ObjectState.Created:
                    return ((CoreObject)owner).SetCreated();

                case ObjectState.Current:
                    return owner.SetCurrent();

                case ObjectState.Modified:
                    return owner.SetModified();

                case ObjectState.Deleted:
                    return owner.SetDeleted();

                case ObjectState.Disconnected:
                    return owner.SetDisconnected();

                default:
                    ((CoreObject)owner).SetObjectState(state);
                    return true;
            }
        }

        public static void SetState(this ICoreObject owner, ObjectState state, Entity.Helpers.EventHelper eventHelper, bool writeChange)
        {
            // Read before the change so the event receives both the old and the new state; only a
            // change that succeeded is announced.
            ObjectState currentState = owner.State;
            if (owner.SetState(state, writeChange))
            {
                eventHelper.NotifyChangedStateEvent(owner, currentState, state);
            }
        }

        public static bool SetState(this ICoreObject owner, ObjectState state, bool writeChange, bool notify)
        {
            ObjectState currentState = owner.State;
            if (owner.SetState(state, writeChange) && notify)
            {
                // Notification failures are logged and swallowed, so a throwing subscriber cannot
                // interrupt a state change that has already been applied.
                try
                {
                    ((CoreObject)owner).NotifyChangedStateEvent(currentState, state);
                }
                catch (Exception error)
                {
                    Logger.Current.Error(error);
                }
            }

            return true;
        }

        public static bool SetState(this ICoreObject owner, ObjectState state, bool writeChange)
        {
            // A refused state change stops here without tracking, so the change log only records
            // states the object actually took.
            if (!owner.SetState(state))
            {
                return false;
            }

            if (!writeChange)
            {
                return true;
            }

            // Reached only when the change succeeded and writeChange is true; the manager records
            // the new state for this object.
            owner.TrackChangeObject(state);

            return true;
        }

        public static IRunTimeClassifierMember GetRunTimeMember(this ICoreObject owner, string name)
        {
            IRunTimeClass type = owner.TypeInfo;
            // Lookup is by member name within the runtime class. An unknown name throws
            // ArgumentException naming both the member and the class's qualified name, with the
            // name also passed as the parameter name.
            if (type.TryGetMember(name, out var member))
            {
                return member;
            }

            throw new ArgumentException(string.Format("Member \"{0}\" not compatible with type \"{1}\".", (object)name, (object)type.QualifiedName), name);
        }

        #region GetMemberInfo

        public static IRunTimeClassifierMember GetRunTimeMember(this ICoreObject obj, int index)
        {
            // The index is a position in AllMembers of the runtime class, so it must come from
            // that same list.
            return obj.TypeInfo.AllMembers[index];
        }

        public static IRunTimeClassifierMember GetRunTimeMember(this ICoreObject owner, IRunTimeAssociationEnd end)
        {
            // Resolves by the end's name, so an end with no member of that name in this class
            // throws the same ArgumentException as the name overload.
            return owner.GetRunTimeMember(end.Name);
        }

        public static bool TryGetRoleInfo(this ICoreObject owner, IRunTimeAssociationEnd end, out IRunTimeRole role)
        {
            // Unlike GetRunTimeMember this does not throw; it searches roles only and returns
            // false when the end's name is not a role of the class.
            return owner.TypeInfo.TryGetRole(end.Name, out role);
        }

        #endregion

        #region GetValue

        public static object GetValue(this ICoreObject owner, IRunTimeAssociationEnd end)
        {
            IRunTimeClassifierMember member = owner.GetRunTimeMember(end);
            return owner.GetValue(member);
        }

        public static object GetValue(this ICoreObject owner, string name)
        {
            IRunTimeClassifierMember member = owner.GetRunTimeMember(name);
            return owner.GetValue(member);
        }

        public static object GetValue(this ICoreObject owner, IRunTimeClassifierMember member)
        {
            // Both overloads above resolve a member and end here, so every read through these
            // helpers goes through GetMemberValue.
            return owner.GetMemberValue(member);
        }

        public static ICoreObjectMember GetMember(this ICoreObject owner, string name)
        {
            return ((CoreObject)owner).GetMember(owner.GetRunTimeMember(name));
        }

        public static CoreObjectIdentifier GetIdentifier(this IIdentificable owner)
        {
            // Null yields the empty identifier, and a core object returns its own Identifier. Any
            // other identificable gets an identifier built from it by CoreObjectIdentifier.Create.
            return owner == null ? CoreObjectIdentifier.Empty
                : owner is not ICoreObject coreObject ? CoreObjectIdentifier.Create(owner)
                : coreObject.Identifier;
        }

        /// <summary>
        /// The tracking helpers only forward to the owner's Manager, passing the owner as the
        /// changed object; none of them checks the values.
        /// </summary>
        public static void TrackChangeObject(this ICoreObject owner, ObjectState state)
        {
            ((CoreObject)owner).Manager.TrackChangeObject(owner, state);
        }

        public static void TrackChangePrimitiveMember(this ICoreObject owner, IRunTimeAttribute member, object oldValue, object newValue)
        {
            ((CoreObject)owner).Manager.TrackChangePrimitiveMember(owner, member, oldValue, newValue);
        }

        #region TrackChangeOneEndMember

        public static void TrackChangeOneEndMember(this ICoreObject owner, IRunTimeRole role, ICoreObject oldValue, ICoreObject newValue)
        {
            ((CoreObject)owner).Manager.TrackChangeOneEndMember(owner, role, oldValue, newValue);
        }

        #endregion

        #region TrackChangeManyEndMember

        /// <summary>
        /// The manager's parameter order differs from this method's: the action type comes first
        /// and the owner second.
        /// </summary>
        public static void TrackChangeManyEndMember(this ICoreObject owner, RepositoryTransactionAction type, IRunTimeRole role, IManyEndMember manyEndMember,
           ICoreObject item)
        {
            ((CoreObject)owner).Manager.TrackChangeManyEndMember(type, owner, role, manyEndMember, item);
        }

        public static void TrackChangeOrderedManyEndMember(this ICoreObject owner, IRunTimeRole role, IManyEndMember manyEndMember, CoreObjectIdentifierEx item, int oldIndex, int newIndex)
        {
            ((CoreObject)owner).Manager.TrackChangeOrderedManyEndMember(owner, role, manyEndMember, item, oldIndex, newIndex);
        }

        #endregion

        /// <summary>
        /// The manager receives manyEndMember before value and associationClassObject, an order
        /// different from this method's own parameters.
        /// </summary>
        public static void TrackChangeToAssociationClassEnd(this ICoreObject owner, RepositoryTransactionAction type, IRunTimeRole role,
            ICoreObject value, ICoreObject associationClassObject, IManyEndMember manyEndMember)
        {
            ((CoreObject)owner).Manager.TrackChangeToAssociationClassEnd(type, owner, role, manyEndMember, value, associationClassObject);
        }

        #endregion

        #region Access and Visibility

        /// <summary>
        /// Рассылает оповещения подписчикам о том, что изменились права доступа на объект
        /// </summary>
        public static void NotifyRightChangedEvent(this ICoreObject owner, Right oldRight, Right newRight)
        {
            ((IAccessControlObject)owner).NotifyRightChangedEvent(oldRight, newRight);
        }

        #endregion

        #endregion
    }
}

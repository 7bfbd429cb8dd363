/*
 * Wraps a lane object with typed access to its user, available users, items, process and
 * definition. Static Role properties fetch the LaneData runtime class and take members of
 * AllMembers at fixed positions 0 to 5. Instance properties pass those roles to GetMemberValue or
 * SetMemberValue and cast the result. Available users are reachable both as users and as
 * ILaneAvailableUserData link objects, and they are changed through the Ensure and Remove methods
 * rather than a setter.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Security;
namespace Welletec.Polynom.Wrapper.Tickets {
    /// <summary>
    /// Not abstract, and it derives directly from CoreObject, so it shares no roles with
    /// BusinessProcessItemData.
    /// </summary>
    public class LaneData : Engine.Core.Entity.Object.CoreObject, ILaneData {
        protected LaneData(ICoreObjectManager objectManager, IRunTimeClass cls, Engine.Common.Identificable.CoreObjectIdentifier identifier, Engine.Core.Entity.CoreObjectStorageType storageType = Engine.Core.Entity.CoreObjectStorageType.Persistent, Engine.Common.Interfaces.ObjectState state = Engine.Common.Interfaces.ObjectState.New) : base(objectManager, cls, identifier, storageType, state) { }
        public void Delete() {
            PrivateDelete();
        }
        /// <summary>
        /// Looked up anew on every call to any Role property below.
        /// </summary>
        public static IRunTimeClass RunTimeClass() {
            return (IRunTimeClass)Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(LaneData));
        }
        /// <summary>
        /// Position 0 holds the single-valued User role and position 4 the AvailableUsers role;
        /// every index must follow the member order of the LaneData classifier.
        /// </summary>
        public static IRunTimeRole RoleUser {
            get {
                return (IRunTimeRole)RunTimeClass().AllMembers[0];
            }
        }
        public static IRunTimeRole RoleBusinessProcessItems {
            get {
                return (IRunTimeRole)RunTimeClass().AllMembers[1];
            }
        }
        public static IRunTimeRole RoleBusinessProcess {
            get {
                return (IRunTimeRole)RunTimeClass().AllMembers[2];
            }
        }
        public static IRunTimeRole RoleDefinition {
            get {
                return (IRunTimeRole)RunTimeClass().AllMembers[3];
            }
        }
        public static IRunTimeRole RoleAvailableUsers {
            get {
                return (IRunTimeRole)RunTimeClass().AllMembers[4];
            }
        }
        public static IRunTimeRole RoleLaneAvailableUserData {
            get {
                return (IRunTimeRole)RunTimeClass().AllMembers[5];
            }
        }
        /// <summary>
        /// Yields the users themselves, while LaneAvailableUserData yields link objects of type
        /// ILaneAvailableUserData.
        /// </summary>
        public ICoreObjectWrapperCollection<IUserData> AvailableUsers {
            get {
                return (ICoreObjectWrapperCollection<IUserData>)GetMemberValue(RoleAvailableUsers);
            }
        }
        public ILaneAvailableUserData EnsureRoleAvailableUsers(IUserData obj) {
            return (ILaneAvailableUserData)EnsureByRole(RoleAvailableUsers, obj);
        }
        public ILaneAvailableUserData GetRoleAvailableUsers(IUserData obj) {
            return (ILaneAvailableUserData)GetByRole(RoleAvailableUsers, obj);
        }
        /// <summary>
        /// Returns false when GetByRole finds no link for obj; otherwise it deletes that link
        /// object through PrivateDelete and returns true. Passing a user that was never added is
        /// therefore not an error.
        /// </summary>
        public bool RemoveRoleAvailableUsers(IUserData obj) {
            ILaneAvailableUserData item = (ILaneAvailableUserData)GetByRole(RoleAvailableUsers, obj);
            if (item == null) {
                return false;
            }
            item.PrivateDelete();
            return true;
        }
        public IBusinessProcessData BusinessProcess {
            get {
                return (IBusinessProcessData)GetMemberValue(RoleBusinessProcess);
            }
            set {
                SetMemberValue(RoleBusinessProcess, value);
            }
        }
        public ICoreObjectWrapperCollection<IBusinessProcessItemData> BusinessProcessItems {
            get {
                return (ICoreObjectWrapperCollection<IBusinessProcessItemData>)GetMemberValue(RoleBusinessProcessItems);
            }
        }
        public ILaneDefinitionData Definition {
            get {
                return (ILaneDefinitionData)GetMemberValue(RoleDefinition);
            }
            set {
                SetMemberValue(RoleDefinition, value);
            }
        }
        public ICoreObjectWrapperCollection<ILaneAvailableUserData> LaneAvailableUserData {
            get {
                return (ICoreObjectWrapperCollection<ILaneAvailableUserData>)GetMemberValue(RoleLaneAvailableUserData);
            }
        }
        /// <summary>
        /// The User role holds one user, separate from the AvailableUsers role, and setting it does
        /// not go through EnsureRoleAvailableUsers.
        /// </summary>
        public IUserData User {
            get {
                return (IUserData)GetMemberValue(RoleUser);
            }
            set {
                SetMemberValue(RoleUser, value);
            }
        }
    }
}

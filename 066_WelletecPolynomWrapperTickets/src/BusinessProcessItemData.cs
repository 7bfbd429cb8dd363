/*
 * Exposes a business-process node stored as an engine core object through typed properties and
 * static role handles. Each static Role property fetches the runtime class registered for this
 * type and takes a member of AllMembers by fixed position, casting it to a role. The instance
 * properties hand that role to GetMemberValue or SetMemberValue and cast the result. Neighbouring
 * nodes are reached through the NextNodes and PrevNodes roles, where the Ensure, Get and Remove
 * methods work on link objects rather than on the nodes themselves.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
namespace Welletec.Polynom.Wrapper.Tickets {
    /// <summary>
    /// Abstract, so instances come from derived node types such as EventData and UserTaskData,
    /// which redeclare the static roles for their own runtime class.
    /// </summary>
    public abstract class BusinessProcessItemData : Engine.Core.Entity.Object.CoreObject, IBusinessProcessItemData {
        /// <summary>
        /// New objects default to persistent storage in the New state, and all arguments pass
        /// unchanged to CoreObject.
        /// </summary>
        protected BusinessProcessItemData(ICoreObjectManager objectManager, IRunTimeClass cls, Engine.Common.Identificable.CoreObjectIdentifier identifier, Engine.Core.Entity.CoreObjectStorageType storageType = Engine.Core.Entity.CoreObjectStorageType.Persistent, Engine.Common.Interfaces.ObjectState state = Engine.Common.Interfaces.ObjectState.New) : base(objectManager, cls, identifier, storageType, state) { }
        public void Delete() {
            PrivateDelete();
        }
        /// <summary>
        /// The classifier is looked up again on every call, and each Role property below repeats
        /// that lookup.
        /// </summary>
        public static IRunTimeClass RunTimeClass() {
            return (IRunTimeClass)Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(BusinessProcessItemData));
        }
        /// <summary>
        /// Positions 0 to 7 must match the order of AllMembers in the runtime model. If the member
        /// at a position is not a role, the cast throws InvalidCastException. If the order shifts,
        /// the property returns a different role.
        /// </summary>
        public static IRunTimeRole RolePrevNodes {
            get {
                return (IRunTimeRole)RunTimeClass().AllMembers[0];
            }
        }
        public static IRunTimeRole RoleNextNodes {
            get {
                return (IRunTimeRole)RunTimeClass().AllMembers[1];
            }
        }
        public static IRunTimeRole RoleBusinessProcessItemNextNodesToPrevNodesData_NextNodes {
            get {
                return (IRunTimeRole)RunTimeClass().AllMembers[2];
            }
        }
        public static IRunTimeRole RoleBusinessProcessItemNextNodesToPrevNodesData_PrevNodes {
            get {
                return (IRunTimeRole)RunTimeClass().AllMembers[3];
            }
        }
        public static IRunTimeRole RoleCurrentNodeBusinessProcess {
            get {
                return (IRunTimeRole)RunTimeClass().AllMembers[4];
            }
        }
        public static IRunTimeRole RoleDefinition {
            get {
                return (IRunTimeRole)RunTimeClass().AllMembers[5];
            }
        }
        public static IRunTimeRole RoleBusinessProcess {
            get {
                return (IRunTimeRole)RunTimeClass().AllMembers[6];
            }
        }
        public static IRunTimeRole RoleLane {
            get {
                return (IRunTimeRole)RunTimeClass().AllMembers[7];
            }
        }
        /// <summary>
        /// Inside this class the unqualified Role names bind at compile time to these static
        /// properties. On an EventData or UserTaskData instance, these accessors therefore still
        /// use roles from this class's classifier, not the derived one's.
        /// </summary>
        public IBusinessProcessData BusinessProcess {
            get {
                return (IBusinessProcessData)GetMemberValue(RoleBusinessProcess);
            }
            set {
                SetMemberValue(RoleBusinessProcess, value);
            }
        }
        /// <summary>
        /// Returns the link objects themselves, whereas NextNodes and PrevNodes return the nodes at
        /// the other end.
        /// </summary>
        public ICoreObjectWrapperCollection<IBusinessProcessItemNextNodesToPrevNodesData> BusinessProcessItemNextNodesToPrevNodesData_NextNodes {
            get {
                return (ICoreObjectWrapperCollection<IBusinessProcessItemNextNodesToPrevNodesData>)GetMemberValue(RoleBusinessProcessItemNextNodesToPrevNodesData_NextNodes);
            }
        }
        public ICoreObjectWrapperCollection<IBusinessProcessItemNextNodesToPrevNodesData> BusinessProcessItemNextNodesToPrevNodesData_PrevNodes {
            get {
                return (ICoreObjectWrapperCollection<IBusinessProcessItemNextNodesToPrevNodesData>)GetMemberValue(RoleBusinessProcessItemNextNodesToPrevNodesData_PrevNodes);
            }
        }
        public IBusinessProcessData CurrentNodeBusinessProcess {
            get {
                return (IBusinessProcessData)GetMemberValue(RoleCurrentNodeBusinessProcess);
            }
            set {
                SetMemberValue(RoleCurrentNodeBusinessProcess, value);
            }
        }
        public IBusinessProcessItemDefinitionData Definition {
            get {
                return (IBusinessProcessItemDefinitionData)GetMemberValue(RoleDefinition);
            }
            set {
                SetMemberValue(RoleDefinition, value);
            }
        }
        public ILaneData Lane {
            get {
                return (ILaneData)GetMemberValue(RoleLane);
            }
            set {
                SetMemberValue(RoleLane, value);
            }
        }
        public ICoreObjectWrapperCollection<IBusinessProcessItemData> NextNodes {
            get {
                return (ICoreObjectWrapperCollection<IBusinessProcessItemData>)GetMemberValue(RoleNextNodes);
            }
        }
        /// <summary>
        /// Casts whatever EnsureByRole returns for obj under the NextNodes role to the link type; a
        /// result of another type throws InvalidCastException.
        /// </summary>
        public IBusinessProcessItemNextNodesToPrevNodesData EnsureRoleNextNodes(IBusinessProcessItemData obj) {
            return (IBusinessProcessItemNextNodesToPrevNodesData)EnsureByRole(RoleNextNodes, obj);
        }
        public IBusinessProcessItemNextNodesToPrevNodesData GetRoleNextNodes(IBusinessProcessItemData obj) {
            return (IBusinessProcessItemNextNodesToPrevNodesData)GetByRole(RoleNextNodes, obj);
        }
        /// <summary>
        /// Returns false when GetByRole yields null, which is taken as no link to obj. Otherwise it
        /// calls PrivateDelete on that link object, not on obj, and returns true.
        /// </summary>
        public bool RemoveRoleNextNodes(IBusinessProcessItemData obj) {
            IBusinessProcessItemNextNodesToPrevNodesData item = (IBusinessProcessItemNextNodesToPrevNodesData)GetByRole(RoleNextNodes, obj);
            if (item == null) {
                return false;
            }
            item.PrivateDelete();
            return true;
        }
        public ICoreObjectWrapperCollection<IBusinessProcessItemData> PrevNodes {
            get {
                return (ICoreObjectWrapperCollection<IBusinessProcessItemData>)GetMemberValue(RolePrevNodes);
            }
        }
        public IBusinessProcessItemNextNodesToPrevNodesData EnsureRolePrevNodes(IBusinessProcessItemData obj) {
            return (IBusinessProcessItemNextNodesToPrevNodesData)EnsureByRole(RolePrevNodes, obj);
        }
        public IBusinessProcessItemNextNodesToPrevNodesData GetRolePrevNodes(IBusinessProcessItemData obj) {
            return (IBusinessProcessItemNextNodesToPrevNodesData)GetByRole(RolePrevNodes, obj);
        }
        /// <summary>
        /// Same steps as RemoveRoleNextNodes, applied to the PrevNodes role.
        /// </summary>
        public bool RemoveRolePrevNodes(IBusinessProcessItemData obj) {
            IBusinessProcessItemNextNodesToPrevNodesData item = (IBusinessProcessItemNextNodesToPrevNodesData)GetByRole(RolePrevNodes, obj);
            if (item == null) {
                return false;
            }
            item.PrivateDelete();
            return true;
        }
    }
}

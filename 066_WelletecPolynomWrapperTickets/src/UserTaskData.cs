/*
 * Represents a user task node that inherits all node properties from BusinessProcessItemData and
 * adds display items. Its static roles resolve against the UserTaskData runtime class. Positions 0
 * to 7 are reused for the inherited members and position 8 holds the display items.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
namespace Welletec.Polynom.Wrapper.Tickets {
    /// <summary>
    /// Concrete, unlike EventData, but the constructor is protected, so it cannot be created with
    /// new from outside the class hierarchy.
    /// </summary>
    public class UserTaskData : BusinessProcessItemData, IUserTaskData {
        protected UserTaskData(ICoreObjectManager objectManager, IRunTimeClass cls, Engine.Common.Identificable.CoreObjectIdentifier identifier, Engine.Core.Entity.CoreObjectStorageType storageType = Engine.Core.Entity.CoreObjectStorageType.Persistent, Engine.Common.Interfaces.ObjectState state = Engine.Common.Interfaces.ObjectState.New) : base(objectManager, cls, identifier, storageType, state) { }
        public static IRunTimeClass RunTimeClass() {
            return (IRunTimeClass)Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(UserTaskData));
        }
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
        /// Index 8 assumes the eight inherited members occupy positions 0 to 7 in the UserTaskData
        /// classifier. If the model is reordered, this cast fails or returns a different role.
        /// </summary>
        public static IRunTimeRole RoleBusinessProcessDisplayItems {
            get {
                return (IRunTimeRole)RunTimeClass().AllMembers[8];
            }
        }
        /// <summary>
        /// Read-only, with no setter and no Ensure or Remove helpers here. Because the property is
        /// declared in UserTaskData, it always reads through this class's
        /// RoleBusinessProcessDisplayItems.
        /// </summary>
        public ICoreObjectWrapperCollection<IBusinessProcessDisplayItemData> BusinessProcessDisplayItems {
            get {
                return (ICoreObjectWrapperCollection<IBusinessProcessDisplayItemData>)GetMemberValue(RoleBusinessProcessDisplayItems);
            }
        }
    }
}

/*
 * Gives event nodes the same role handles as BusinessProcessItemData, but resolved against the
 * runtime class registered for EventData, while all instance data access is inherited.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
namespace Welletec.Polynom.Wrapper.Tickets {
    /// <summary>
    /// Abstract like its base, it adds only the redeclared statics, which hide the base ones when
    /// reached through the EventData name.
    /// </summary>
    public abstract class EventData : BusinessProcessItemData, IEventData {
        /// <summary>
        /// Forwards unchanged to BusinessProcessItemData, keeping the Persistent and New defaults.
        /// </summary>
        protected EventData(ICoreObjectManager objectManager, IRunTimeClass cls, Engine.Common.Identificable.CoreObjectIdentifier identifier, Engine.Core.Entity.CoreObjectStorageType storageType = Engine.Core.Entity.CoreObjectStorageType.Persistent, Engine.Common.Interfaces.ObjectState state = Engine.Common.Interfaces.ObjectState.New) : base(objectManager, cls, identifier, storageType, state) { }
        public static IRunTimeClass RunTimeClass() {
            return (IRunTimeClass)Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(EventData));
        }
        /// <summary>
        /// Reuses positions 0 to 7, so the EventData classifier must list the inherited members
        /// first and in the base order. Otherwise these handles point at different members than the
        /// inherited properties use.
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
    }
}

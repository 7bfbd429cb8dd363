/*
 * Wraps a stored core object as a business process definition with four members: a collection of
 * business processes, a start event, a collection of lanes and a finish event. Each Role property
 * looks up the runtime class registered for this type and takes a member by its fixed position 0
 * to 3 in AllMembers, so the member order in the runtime model must match these indices. The
 * instance properties pass those roles to the base class's GetMemberValue and SetMemberValue and
 * cast the result to the expected interface.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Tickets;
using Welletec.RDM.Verification;
namespace Welletec.Polynom.Wrapper.Tickets
{
    public class BusinessProcessDefinitionData : CoreObject, IBusinessProcessDefinitionData
    {
          /// <summary>
          /// Protected, so only this class and its subclasses can call it; every argument goes
          /// unchanged to CoreObject, with storage type defaulting to its default value and state
          /// to Loaded.
          /// </summary>
          protected BusinessProcessDefinitionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = default, ObjectState state = ObjectState.Loaded) : base(objectManager, cls, identifier, storageType, state)
                { }

        public void Delete()
        {
            // All removal logic lives in the base PrivateDelete; this method adds nothing before
            // or after it.
            this.PrivateDelete();
        }

        public static IRunTimeClass RunTimeClass()
        {
            // The lookup is by CLR type and runs on every call, since nothing is cached here, so
            // each Role getter repeats it.
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(BusinessProcessDefinitionData));
        }

        public static IRunTimeRole RoleBusinessProcesses
        {
            // The explicit cast throws InvalidCastException if the member at this position is not
            // a role.
            get { return (IRunTimeRole)RunTimeClass().AllMembers[0]; }
        }
        public static IRunTimeRole RoleStartEvent
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[1]; }
        }
        public static IRunTimeRole RoleLanes
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[2]; }
        }
        public static IRunTimeRole RoleFinishEvent
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[3]; }
        }
        /// <summary>
        /// Collection roles have no setter; callers change the content through the returned
        /// collection rather than replace it.
        /// </summary>
        public ICoreObjectWrapperCollection<IBusinessProcessData> BusinessProcesses
		{
			get { return (ICoreObjectWrapperCollection<IBusinessProcessData>)this.GetMemberValue(RoleBusinessProcesses); }
		}
		public IFinishEventDefinitionData FinishEvent
		{
			// Single-valued roles get both a getter and a setter, each passing the same role
			// handle to the base class.
			get { return (IFinishEventDefinitionData)this.GetMemberValue(RoleFinishEvent); }
			set { this.SetMemberValue(RoleFinishEvent, value); }
		}
		public ICoreObjectWrapperCollection<ILaneDefinitionData> Lanes
		{
			get { return (ICoreObjectWrapperCollection<ILaneDefinitionData>)this.GetMemberValue(RoleLanes); }
		}
		public IStartEventDefinitionData StartEvent
		{
			get { return (IStartEventDefinitionData)this.GetMemberValue(RoleStartEvent); }
			set { this.SetMemberValue(RoleStartEvent, value); }
		}
    }
}

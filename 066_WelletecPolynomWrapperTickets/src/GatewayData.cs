/*
 * Declares the gateway kind of business-process item without adding properties beyond
 * BusinessProcessItemData. It only exposes role lookups against its own runtime class, and each
 * getter casts a member chosen by a fixed position.
 */
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;

namespace Welletec.Polynom.Wrapper.Tickets
{
	public class GatewayData : BusinessProcessItemData, IGatewayData
	{
		protected GatewayData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Normal) : base(objectManager, cls, identifier, storageType, state) { }

		#region RunTimeModelGetters
		static public IRunTimeClass RunTimeClass()
		{
			// The lookup uses typeof(GatewayData), so the indices below refer to the gateway's
			// member list and not to BusinessProcessData's.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(GatewayData));
		}
		static public IRunTimeRole RolePrevNodes { get{ return (IRunTimeRole)RunTimeClass().AllMembers[0];} }

		static public IRunTimeRole RoleNextNodes { get{ return (IRunTimeRole)RunTimeClass().AllMembers[1];} }

		/// <summary>
		/// Index 2 is the NextNodes end and index 3 the PrevNodes end of the link. The same
		/// positions are used in IBusinessProcessItemDataProxy.
		/// </summary>
		static public IRunTimeRole RoleBusinessProcessItemNextNodesToPrevNodesData_NextNodes { get{ return (IRunTimeRole)RunTimeClass().AllMembers[2];} }

		static public IRunTimeRole RoleBusinessProcessItemNextNodesToPrevNodesData_PrevNodes { get{ return (IRunTimeRole)RunTimeClass().AllMembers[3];} }

		static public IRunTimeRole RoleCurrentNodeBusinessProcess { get{ return (IRunTimeRole)RunTimeClass().AllMembers[4];} }

		static public IRunTimeRole RoleDefinition { get{ return (IRunTimeRole)RunTimeClass().AllMembers[5];} }

		static public IRunTimeRole RoleBusinessProcess { get{ return (IRunTimeRole)RunTimeClass().AllMembers[6];} }

		static public IRunTimeRole RoleLane { get{ return (IRunTimeRole)RunTimeClass().AllMembers[7];} }

		#endregion
	}
}

/*
 * Wraps a runtime-model object of the BusinessProcessData class as typed properties. Each property
 * finds its role through a static getter. That getter resolves the runtime class from the CLR type
 * and picks a member by position. The property then reads or writes the value through the
 * CoreObject base. Single-valued roles have setters, while Items and Lanes only return a
 * collection.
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
	public class BusinessProcessData : CoreObject, IBusinessProcessData
	{
		/// <summary>
		/// Protected, so only this class and its subclasses can construct it. By default the object
		/// is persistent and in the normal state, and every argument passes straight to CoreObject.
		/// </summary>
		protected BusinessProcessData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Normal) : base(objectManager, cls, identifier, storageType, state) { }

		#region RunTimeModelGetters
		static public IRunTimeClass RunTimeClass()
		{
			// This is resolved on every call from the CLR type, so each Role getter below repeats
			// this lookup each time it is read.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(BusinessProcessData));
		}
		/// <summary>
		/// Role indices are positions in AllMembers. If the member order in the runtime model
		/// changes, these getters return a different member, and the cast throws if that member is
		/// not a role.
		/// </summary>
		static public IRunTimeRole RoleTicket { get{ return (IRunTimeRole)RunTimeClass().AllMembers[0];} }

		static public IRunTimeRole RoleDefinition { get{ return (IRunTimeRole)RunTimeClass().AllMembers[1];} }

		static public IRunTimeRole RoleStartEvent { get{ return (IRunTimeRole)RunTimeClass().AllMembers[2];} }

		static public IRunTimeRole RoleCurrentNode { get{ return (IRunTimeRole)RunTimeClass().AllMembers[3];} }

		static public IRunTimeRole RoleItems { get{ return (IRunTimeRole)RunTimeClass().AllMembers[4];} }

		static public IRunTimeRole RoleLanes { get{ return (IRunTimeRole)RunTimeClass().AllMembers[5];} }

		static public IRunTimeRole RoleUsersSource { get{ return (IRunTimeRole)RunTimeClass().AllMembers[6];} }

		#endregion
		public IBusinessProcessItemData CurrentNode
		{
			get { return (IBusinessProcessItemData)GetMemberValue(RoleCurrentNode); }
			set { SetMemberValue(RoleCurrentNode, value); }
		}
		public IBusinessProcessDefinitionData Definition
		{
			get { return (IBusinessProcessDefinitionData)GetMemberValue(RoleDefinition); }
			set { SetMemberValue(RoleDefinition, value); }
		}
		public ICoreObjectWrapperCollection<IBusinessProcessItemData> Items
		{
			// There is no setter because the returned collection is the member value itself. Its
			// contents are changed through the collection, not by assigning a new one.
			get { return (ICoreObjectWrapperCollection<IBusinessProcessItemData>)GetMemberValue(RoleItems); }
		}
		public ICoreObjectWrapperCollection<ILaneData> Lanes
		{
			get { return (ICoreObjectWrapperCollection<ILaneData>)GetMemberValue(RoleLanes); }
		}
		public IStartEventData StartEvent
		{
			get { return (IStartEventData)GetMemberValue(RoleStartEvent); }
			set { SetMemberValue(RoleStartEvent, value); }
		}
		public ITicketData Ticket
		{
			get { return (ITicketData)GetMemberValue(RoleTicket); }
			set { SetMemberValue(RoleTicket, value); }
		}
		public IBusinessProcessUsersSourceData UsersSource
		{
			get { return (IBusinessProcessUsersSourceData)GetMemberValue(RoleUsersSource); }
			set { SetMemberValue(RoleUsersSource, value); }
		}

		public void Delete()
		{
			// This is the public entry to the base PrivateDelete, and no other cleanup happens
			// here.
			base.PrivateDelete();
		}
	}
}

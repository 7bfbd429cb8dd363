/*
 * Static accessor classes that resolve entries of the run-time model by fixed GUIDs. Each class
 * has a RunTimeInterface method that asks RunTimeModelManagerFactory for one interface by its
 * GUID. Its properties then pick a member from that interface's AllMembers list by a fixed
 * position and cast it to an attribute or role type. Nothing is cached, so every property read
 * fetches the interface again, and a change to the model is seen on the next read. The positions
 * must match the member order in the model: a shifted order yields the wrong member or a failed
 * cast.
 */
using System;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Storage;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Calc;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Core;

namespace Welletec.Polynom.Wrapper.Properties
{
	using System;
	using Welletec.Polynom.Common;
	using Welletec.Polynom.Engine;
	using Welletec.Polynom.Engine.Common;
	using Welletec.Polynom.Engine.Core;
	using Welletec.Polynom.Engine.DataLayer;
	using Welletec.Polynom.Wrapper.Common;
	using Welletec.Polynom.Wrapper.Measurements;
	using Welletec.Polynom.Wrapper.Security;
	using Welletec.Polynom.Wrapper.Storage;
	using Welletec.Polynom.Engine.Orm;
	using Welletec.Polynom.Engine.Runtimemodel;
	using Welletec.Polynom.Calc;


	#region[]
	/// <summary>
	/// Proxy for one interface with two attributes followed by two roles, all read by position from
	/// the same AllMembers list.
	/// </summary>
	public static class IReferenceRightDataProxy
	{

		#region RunTimeInterface

		//ссылка на экземпляр мета-интерфейса
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface()
		{
			// The GUID text is parsed and the factory is queried again on every call, including
			// each read of the properties below. No result is kept between calls.
			Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface iface = Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("1acdde95-9517-5628-5989-2a55eff01c4f"));
			return iface; 
		}
		#endregion RunTimeInterface
		//interfaces
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeBigHash
		{
			// AllMembers[0] is taken to be an attribute. If another kind of member sits at that
			// position, the explicit cast throws InvalidCastException. If the list is shorter than
			// the index, the indexer fails instead.
			get { return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[0]; }
		}
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeHash
		{
			get { return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[1]; }
		}
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleSecurity
		{
			// Indexes 0 and 1 hold the attributes, so the roles begin at index 2. Adding an
			// attribute ahead of them in the model would shift RoleSecurity and RoleSubject onto
			// different members.
			get { return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[2]; }
		}
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleSubject
		{
			get { return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[3]; }
		}
	}
	#endregion
	#region[]
	/// <summary>
	/// Only the interface lookup is given here, with no member accessors, so callers must read this
	/// interface's members from the returned object themselves.
	/// </summary>
	public static class IGroupRightStorableDataProxy
	{

		#region RunTimeInterface

		//ссылка на экземпляр мета-интерфейса
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface()
		{
			Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface iface = Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("ae9ed349-ce55-4bc6-a9a0-9806f02ed811"));
			return iface; 
		}
		#endregion RunTimeInterface
		//interfaces
	}
	#endregion
	#region[]
	public static class IGroupSecurityStorableDataProxy
	{

		#region RunTimeInterface

		//ссылка на экземпляр мета-интерфейса
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface()
		{
			Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface iface = Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("00a2e041-a5ef-83ee-1f56-e5c0ef374e80"));
			return iface; 
		}
		#endregion RunTimeInterface
		//interfaces
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleSecuritableCatalogNode
		{
			// Only position 3 is exposed. Members 0 to 2 exist in the list but get no accessor, so
			// the index must still count them.
			get { return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[3]; }
		}
	}
	#endregion
	#region[]
	public static class IStructureConceptSecurityDataProxy
	{

		#region RunTimeInterface

		//ссылка на экземпляр мета-интерфейса
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface()
		{
			Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface iface = Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("b2ee257e-7058-c32c-333f-e14be48369b6"));
			return iface; 
		}
		#endregion RunTimeInterface
		//interfaces
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleSecurityConcept
		{
			// The three roles here fill positions 0, 1 and 2 in order, with no attribute ahead of
			// them.
			get { return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[0]; }
		}
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleStructureSecurity
		{
			get { return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[1]; }
		}
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleRights
		{
			get { return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[2]; }
		}
	}
	#endregion
	#region[]
	public static class IGroupConceptRightStorableDataProxy
	{

		#region RunTimeInterface

		//ссылка на экземпляр мета-интерфейса
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface()
		{
			Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface iface = Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("87e0e7ac-0050-c227-ee66-71b4e6813f1b"));
			return iface; 
		}
		#endregion RunTimeInterface
		//interfaces
	}
	#endregion
	#region[]
	public static class ICatalogSecurityStorableDataProxy
	{

		#region RunTimeInterface

		//ссылка на экземпляр мета-интерфейса
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface()
		{
			Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface iface = Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("5a6f5942-817b-b833-05ef-78c537c76d31"));
			return iface; 
		}
		#endregion RunTimeInterface
		//interfaces
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleSecuritableCatalog
		{
			// As in the group security proxy, the single role accessor reads position 3 and the
			// three earlier members get no accessor.
			get { return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[3]; }
		}
	}
	#endregion
	#region[]
	/// <summary>
	/// Another lookup-only proxy: the GUID is the sole content, and members are not mapped to
	/// properties.
	/// </summary>
	public static class ICatalogRightStorableDataProxy
	{

		#region RunTimeInterface

		//ссылка на экземпляр мета-интерфейса
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface()
		{
			Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface iface = Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("b7c8b1a7-165a-235c-dfa9-77dc89111fbc"));
			return iface; 
		}
		#endregion RunTimeInterface
		//interfaces
	}
	#endregion
	#region[]
	public static class ICatalogConceptRightStorableDataProxy
	{

		#region RunTimeInterface

		//ссылка на экземпляр мета-интерфейса
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface()
		{
			// Same pattern as the other lookup-only proxies: a fresh factory query on each call
			// returns the interface object for this GUID.
			Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface iface = Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("0de47aa0-fbc8-2478-1b9e-99043b21d1a2"));
			return iface; 
		}
		#endregion RunTimeInterface
		//interfaces
	}
	#endregion
}

/*
 * Resolves the business-process item runtime interface by a fixed Guid and exposes eight of its
 * members as roles at positions 0 through 7. The interface is looked up again on every property
 * access, and nothing is cached.
 */
using System;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Tickets
{
	public static class IBusinessProcessItemDataProxy
	{
		#region RunTimeModelGetters
		static public IRunTimeInterface RunTimeInterface()
		{
			// The Guid is the only link to the runtime interface, and every getter in this class
			// depends on this lookup.
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("1f5dc73a-1718-449c-f218-1e9595fc13ed"));
		}
		static public IRunTimeRole RolePrevNodes { get { return (IRunTimeRole)RunTimeInterface().AllMembers[0]; } }

		static public IRunTimeRole RoleNextNodes { get { return (IRunTimeRole)RunTimeInterface().AllMembers[1]; } }

		/// <summary>
		/// This is declared before the NextNodes getter but reads index 3, while NextNodes reads
		/// index 2, matching GatewayData. Keep the indices in step with the model rather than with
		/// declaration order.
		/// </summary>
		static public IRunTimeRole RoleBusinessProcessItemNextNodesToPrevNodesData_PrevNodes { get { return (IRunTimeRole)RunTimeInterface().AllMembers[3]; } }

		static public IRunTimeRole RoleBusinessProcessItemNextNodesToPrevNodesData_NextNodes { get { return (IRunTimeRole)RunTimeInterface().AllMembers[2]; } }

		static public IRunTimeRole RoleCurrentNodeBusinessProcess { get { return (IRunTimeRole)RunTimeInterface().AllMembers[4]; } }

		static public IRunTimeRole RoleDefinition { get { return (IRunTimeRole)RunTimeInterface().AllMembers[5]; } }

		static public IRunTimeRole RoleBusinessProcess { get { return (IRunTimeRole)RunTimeInterface().AllMembers[6]; } }

		static public IRunTimeRole RoleLane { get { return (IRunTimeRole)RunTimeInterface().AllMembers[7]; } }

		#endregion
	}
}

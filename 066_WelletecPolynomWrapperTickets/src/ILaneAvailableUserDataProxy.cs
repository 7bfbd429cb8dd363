/*
 * Resolves the lane and available-user runtime interface by a fixed Guid. It exposes two roles by
 * position: Lane at 0 and AvailableUsers at 1.
 */
using System;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Tickets
{
	public static class ILaneAvailableUserDataProxy
	{
		#region RunTimeModelGetters
		static public IRunTimeInterface RunTimeInterface()
		{
			// Reading either role below runs this lookup again.
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("c784c757-0af6-362b-e847-3976ae775c56"));
		}
		static public IRunTimeRole RoleLane { get { return (IRunTimeRole)RunTimeInterface().AllMembers[0]; } }

		static public IRunTimeRole RoleAvailableUsers { get { return (IRunTimeRole)RunTimeInterface().AllMembers[1]; } }

		#endregion
	}
}

/*
 * Resolves the lane runtime interface by a fixed Guid and exposes six roles at positions 0 through
 * 5. These connect a lane to users, items, its process, its definition and the available-user
 * link.
 */
using System;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Tickets
{
	public static class ILaneDataProxy
	{
		#region RunTimeModelGetters
		static public IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("e2b55cf2-bae4-5c41-fa75-f1eff53feb53"));
		}
		static public IRunTimeRole RoleUser { get { return (IRunTimeRole)RunTimeInterface().AllMembers[0]; } }

		static public IRunTimeRole RoleBusinessProcessItems { get { return (IRunTimeRole)RunTimeInterface().AllMembers[1]; } }

		static public IRunTimeRole RoleBusinessProcess { get { return (IRunTimeRole)RunTimeInterface().AllMembers[2]; } }

		static public IRunTimeRole RoleDefinition { get { return (IRunTimeRole)RunTimeInterface().AllMembers[3]; } }

		static public IRunTimeRole RoleAvailableUsers { get { return (IRunTimeRole)RunTimeInterface().AllMembers[4]; } }

		/// <summary>
		/// Positions 4 and 5 both concern available users, one as AvailableUsers and one as the
		/// link data. Reordering them in the model would swap what these two getters return.
		/// </summary>
		static public IRunTimeRole RoleLaneAvailableUserData { get { return (IRunTimeRole)RunTimeInterface().AllMembers[5]; } }

		#endregion
	}
}

/*
 * Resolves the user-task runtime interface by a fixed Guid and exposes only its member at position
 * 8 as a role.
 */
using System;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Tickets
{
	public static class IUserTaskDataProxy
	{
		#region RunTimeModelGetters
		static public IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("523f36dd-1c44-8ebb-075e-448545efbba7"));
		}
		/// <summary>
		/// No getters exist for positions 0 to 7 in this class, and the index is tied to the
		/// model's member order.
		/// </summary>
		static public IRunTimeRole RoleBusinessProcessDisplayItems { get { return (IRunTimeRole)RunTimeInterface().AllMembers[8]; } }

		#endregion
	}
}

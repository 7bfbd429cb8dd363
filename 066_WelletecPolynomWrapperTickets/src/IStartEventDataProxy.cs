/*
 * Resolves the start-event runtime interface by a fixed Guid and exposes only its member at
 * position 8 as a role.
 */
using System;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Tickets
{
	public static class IStartEventDataProxy
	{
		#region RunTimeModelGetters
		static public IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("13814820-cdd2-bee5-0b33-c42ee5f0e45b"));
		}
		/// <summary>
		/// Positions 0 to 7 have no getter here, and index 8 must stay in step with the runtime
		/// model.
		/// </summary>
		static public IRunTimeRole RoleBusinessProcessForStartEvent { get { return (IRunTimeRole)RunTimeInterface().AllMembers[8]; } }

		#endregion
	}
}

/*
 * Looks up the interface that links an item's next and previous nodes by a fixed Guid and exposes
 * its two roles.
 */
using System;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Tickets
{
	public static class IBusinessProcessItemNextNodesToPrevNodesDataProxy
	{
		#region RunTimeModelGetters
		static public IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("6cbb9a87-8ff9-8812-c720-90b5783bfedb"));
		}
		/// <summary>
		/// Here NextNodes is position 0 and PrevNodes is position 1. Each role is taken from this
		/// interface's own member list.
		/// </summary>
		static public IRunTimeRole RoleNextNodes { get { return (IRunTimeRole)RunTimeInterface().AllMembers[0]; } }

		static public IRunTimeRole RolePrevNodes { get { return (IRunTimeRole)RunTimeInterface().AllMembers[1]; } }

		#endregion
	}
}

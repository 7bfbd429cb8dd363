/*
 * Gives static access to a runtime interface looked up by a fixed Guid. It exposes an attribute at
 * position 0 and a role at position 1.
 */
using System;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Tickets
{
	public static class IBusinessProcessDisplayItemDataProxy
	{
		#region RunTimeModelGetters
		static public IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("855ce312-57a0-262e-1779-1ca0c3144ce6"));
		}
		/// <summary>
		/// This is cast to IRunTimeAttribute rather than a role, so position 0 of the interface
		/// must hold an attribute.
		/// </summary>
		static public IRunTimeAttribute AttributeDateOfCompletion { get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[0]; } }

		static public IRunTimeRole RoleUserTask { get { return (IRunTimeRole)RunTimeInterface().AllMembers[1]; } }

		#endregion
	}
}

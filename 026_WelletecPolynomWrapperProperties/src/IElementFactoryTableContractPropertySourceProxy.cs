/*
 * Looks up one runtime interface by a fixed GUID and exposes its first two members as static role
 * properties.
 */
using System;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
	public static class IElementFactoryTableContractPropertySourceProxy
	{
		public static IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("5df41cc6-1e25-c33a-3aa3-d0ec4a215ac4"));
		}

		public static IRunTimeRole RoleElementFactoryTable
		{
			get
			{
				// Every property read repeats the GUID lookup, and the cast throws
				// InvalidCastException if this member is not a role.
				return (IRunTimeRole) RunTimeInterface().AllMembers[0];
			}
		}
		public static IRunTimeRole RoleCoreContractPropertySource
		{
			get
			{
				return (IRunTimeRole) RunTimeInterface().AllMembers[1];
			}
		}
	}
}

/*
 * Looks up a runtime interface by a fixed GUID and exposes its member at index 8 as a role.
 */
using System;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
	public static class IViewpoint3dFactoryTableDataProxy
	{
		public static IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("abf8297e-8598-f741-9570-9842cde565c9"));
		}

		public static IRunTimeRole RoleElementFactoryTableRow
		{
			get
			{
				// This is the same index as the 2d proxy, but it is read from the interface found
				// under this file's GUID.
				return (IRunTimeRole) RunTimeInterface().AllMembers[8];
			}
		}
	}
}

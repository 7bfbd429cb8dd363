/*
 * Looks up a runtime interface by its own fixed GUID and exposes the member at index 8 as a role.
 */
using System;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
	public static class IViewpoint2dFactoryTableDataProxy
	{
		public static IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("b32a3d3c-4fcc-4a4f-b676-86f5390b4c8f"));
		}

		public static IRunTimeRole RoleElementFactoryTableRow
		{
			get
			{
				// Position 8 in AllMembers picks this role, so the result depends on member order.
				return (IRunTimeRole) RunTimeInterface().AllMembers[8];
			}
		}
	}
}

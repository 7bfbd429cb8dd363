/*
 * Resolves one runtime interface by a fixed GUID and exposes a single role read from slot 28 of
 * its member list.
 */
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.Properties
{
	public static class IViewpointGroupDataProxy 
	{		
		public static IRunTimeInterface RunTimeInterface()
		{				   
			return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("81148e42-5c2c-dcbd-18a5-21d421d7b67b"));
		}
		
		public static IRunTimeRole RoleViewpoints
		{
			// Each read repeats the lookup and both casts.
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[28]; }
		}
	}
}

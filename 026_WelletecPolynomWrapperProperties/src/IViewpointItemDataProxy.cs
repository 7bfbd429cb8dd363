/*
 * Resolves one runtime interface by a fixed GUID and exposes two roles taken from the first two
 * slots, 0 and 1, of its member list.
 */
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.Properties
{
	public static class IViewpointItemDataProxy 
	{		
		public static IRunTimeInterface RunTimeInterface()
		{				   
			return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("a36da7e2-a4da-5bc6-2e15-ba0dfc083147"));
		}
		
		public static IRunTimeRole RoleElements
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[0]; }
		}
		public static IRunTimeRole RoleViewpoint
		{
			// Like RoleElements, this repeats the lookup and casts on every access.
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[1]; }
		}
	}
}

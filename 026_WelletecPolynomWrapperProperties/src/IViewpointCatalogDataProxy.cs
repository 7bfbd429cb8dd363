/*
 * Looks up a runtime interface by a fixed GUID and exposes one role from a fixed slot of its
 * member list.
 */
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.Properties
{
	public static class IViewpointCatalogDataProxy 
	{		
		public static IRunTimeInterface RunTimeInterface()
		{				   
			return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("60a2fe76-7528-297b-311c-1e22a3b4dc5a"));
		}
		
		public static IRunTimeRole RoleStandardReference
		{
			// Resolves the interface again on each read, and throws on the cast if slot 20 holds
			// no role.
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[20]; }
		}
	}
}

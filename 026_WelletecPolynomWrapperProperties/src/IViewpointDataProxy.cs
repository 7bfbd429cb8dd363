/*
 * Resolves one runtime interface by a fixed GUID and exposes three of its roles, each read from
 * its own position, 22 to 24, in the interface's member list.
 */
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.Properties
{
	public static class IViewpointDataProxy 
	{		
		public static IRunTimeInterface RunTimeInterface()
		{				   
			return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("92437e3e-5832-8a3b-d780-6dced647ecba"));
		}
		
		public static IRunTimeRole RoleOwnerNode
		{
			// Each getter resolves the interface again and casts it to IRunTimeClassifier to reach
			// AllMembers, so these slot numbers must match that member order.
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[22]; }
		}
		public static IRunTimeRole RoleElements
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[23]; }
		}
		public static IRunTimeRole RoleViewpointItemData
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[24]; }
		}
	}
}

/*
 * Resolves a runtime interface from a fixed Guid, with no member getters declared here.
 */
using System;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Tickets
{
	public static class ISequenceFlowDataProxy
	{
		#region RunTimeModelGetters
		static public IRunTimeInterface RunTimeInterface()
		{
			// Nothing is cached, so every call goes back to the factory.
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("1d0e8573-cecc-2304-1dd4-64ab5e2f4d67"));
		}
		#endregion
	}
}

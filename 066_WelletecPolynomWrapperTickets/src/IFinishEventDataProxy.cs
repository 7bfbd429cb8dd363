/*
 * Resolves a runtime interface from a fixed Guid and declares no member getters of its own.
 */
using System;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Tickets
{
	public static class IFinishEventDataProxy
	{
		#region RunTimeModelGetters
		static public IRunTimeInterface RunTimeInterface()
		{
			// The factory lookup runs on every call, so callers that need it repeatedly pay for it
			// each time.
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("c73e958a-c757-5bee-3882-ffb0438e76e8"));
		}
		#endregion
	}
}

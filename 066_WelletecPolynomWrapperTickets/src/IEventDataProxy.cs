/*
 * Only resolves a runtime interface by a fixed Guid, and declares no member getters.
 */
using System;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Tickets
{
	public static class IEventDataProxy
	{
		#region RunTimeModelGetters
		static public IRunTimeInterface RunTimeInterface()
		{
			// Each call asks the factory again, since nothing is cached in this class.
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("06d25f39-6cf4-1e3f-2f14-f59d53efc07b"));
		}
		#endregion
	}
}

/*
 * Returns the runtime interface registered under a fixed GUID, parsing the GUID and querying the
 * model manager factory on every call.
 */
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.Properties
{
	public static class IEnumWithDescriptionPropertyDefinitionDataProxy
	{

		public static IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("4092a11e-8a2b-0918-2dd5-ea7dba23b810"));
		}
	}
}

/*
 * Resolves a runtime interface by its fixed GUID through the model manager factory, repeating the
 * parse and lookup on each call.
 */
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.Properties
{
	public static class IEnumWithDescriptionPropertyValueDataProxy
	{

		public static IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("defcb04d-f9e1-0825-a3b7-5a3f4f7f1a50"));
		}
	}
}

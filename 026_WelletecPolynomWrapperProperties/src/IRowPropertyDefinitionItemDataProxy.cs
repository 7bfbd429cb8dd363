using System;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Measurements;

namespace Welletec.Polynom.Wrapper.Properties
{
	/// <summary>
	/// The data proxy class for the object 'Definition of a property of a data table' (Информационная модель). 
	/// </summary>
	/// <remarks> This class is generated. </remarks>
	public static class IRowPropertyDefinitionItemDataProxy
	{
		

		/// <summary>
		/// Gets the run-time interface. 
		/// </summary>
		/// <remarks> This method is generated. </remarks>
		public static IRunTimeInterface RunTimeInterface()
		{
			// The identifier is parsed from a constant string on every call, so a mistyped literal
			// throws FormatException at the first call rather than at build time. It is the only
			// link between this proxy and its runtime interface; changing it points the proxy at a
			// different object.
			return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("1460e0bc-b6f9-65b3-c910-e9c9542e7d41"));
		}
	}
}

using System;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Measurements;

namespace Welletec.Polynom.Wrapper.Properties
{
	/// <summary>
	/// The data proxy class for the object 'Value of a property of a data row' (Информационная модель). 
	/// </summary>
	/// <remarks> This class is generated. </remarks>
	public static class IRowPropertyValueDataProxy
	{
		

		/// <summary>
		/// Gets the run-time interface. 
		/// </summary>
		/// <remarks> This method is generated. </remarks>
		public static IRunTimeInterface RunTimeInterface()
		{
			// Each call parses the constant identifier and asks the factory again, so the result
			// depends on the factory rather than on this class. A malformed literal surfaces as
			// FormatException at the first call, not at build time.
			return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("b14f8e29-f424-d5f2-7854-5ac76e5e4f26"));
		}
	}
}

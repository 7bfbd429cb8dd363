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
	public static class IRowPropertyDefinitionDataProxy
	{
		

		/// <summary>
		/// Gets the run-time interface. 
		/// </summary>
		/// <remarks> This method is generated. </remarks>
		public static IRunTimeInterface RunTimeInterface()
		{
			// The identifier is parsed anew on each call, and a malformed literal throws
			// FormatException only when first called. It must stay distinct from the item proxy's
			// identifier, since both proxies carry the same descriptive summary and only this
			// value separates them.
			return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("dc3d652f-2dbc-dde7-4458-d8275e22e513"));
		}
	}
}

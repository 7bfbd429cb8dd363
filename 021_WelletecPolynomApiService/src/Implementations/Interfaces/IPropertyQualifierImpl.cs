/*
 * Declares the contract for anything that qualifies a property, exposing both the FullMdm
 * qualifier and its properties-model counterpart.
 */
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IPropertyQualifierImpl : IAbleToHaveIdImpl
	{
		IPropertyQualifier PropertyQualifier { get; }
		/// <summary>
		/// Fully qualified so it is not confused with the FullMdm IPropertyQualifier returned by
		/// PropertyQualifier.
		/// </summary>
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyQualifier ModelPropertyQualifier { get; }
	}
}

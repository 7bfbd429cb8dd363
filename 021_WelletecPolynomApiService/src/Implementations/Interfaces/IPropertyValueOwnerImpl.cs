/*
 * Declares the contract for objects that hold property values, giving access to both the FullMdm
 * owner and the properties-model owner.
 */
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IPropertyValueOwnerImpl : IObjectImpl
	{
		IPropertyValueOwner PropertyValueOwner { get; }
		/// <summary>
		/// Fully qualified because the FullMdm namespaces imported here have their own
		/// IPropertyValueOwner.
		/// </summary>
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyValueOwner ModelPropertyValueOwner { get; }
	}
}

/*
 * Declares the contract for objects that own properties; it extends property value ownership with
 * an id and gives access to both the FullMdm owner and the properties-model owner.
 */
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IPropertyOwnerImpl : IPropertyValueOwnerImpl, IAbleToHaveIdImpl
	{
		IPropertyOwner PropertyOwner { get; }
		/// <summary>
		/// Fully qualified because the FullMdm namespaces imported here supply their own
		/// IPropertyOwner, which PropertyOwner above uses.
		/// </summary>
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner ModelPropertyOwner { get; }
		/// <summary>
		/// Builds a PropertyCollectionImpl of the owner's default properties, identified by the
		/// given collection id.
		/// </summary>
		PropertyCollectionImpl GetDefaultOwnerProperties(ApiObjectIdentifier collectionId);
		/// <summary>
		/// Looks up an owned property from the properties model by its qualifier; both types are
		/// fully qualified to keep them apart from the FullMdm ones.
		/// </summary>
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.IProperty GetProperty(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyQualifier propertyQualifier);
		/// <summary>
		/// Returns a boolean result for the given name.
		/// </summary>
		bool CheckSimilarName(string name);
	}
}

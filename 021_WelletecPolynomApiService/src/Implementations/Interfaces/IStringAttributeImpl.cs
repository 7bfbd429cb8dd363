/*
 * Declares the contract for a string attribute, which can be deleted, exposing the
 * IStringAttribute.
 */
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IStringAttributeImpl : IDeleteableApiObjectImpl
	{
		IStringAttribute StringAttribute { get; }
	}
}

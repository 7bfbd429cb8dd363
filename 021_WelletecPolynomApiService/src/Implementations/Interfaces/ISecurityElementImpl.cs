/*
 * Declares the base security element contract, which is describable, codeable and has an external
 * id; position and access subject contracts extend it.
 */
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ISecurityElementImpl :
		IAbleToHaveDescriptionImpl,
		ICodeableApiObjectImpl,
		IAbleToHaveExternalIdImpl
	{
		ISecurityElement SecurityElement { get; }
	}
}

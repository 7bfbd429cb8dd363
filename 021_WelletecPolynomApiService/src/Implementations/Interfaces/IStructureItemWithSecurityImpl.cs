/*
 * Declares the contract for a structure item with security that carries an id, exposing the
 * IStructureItemWithSecurity.
 */
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IStructureItemWithSecurityImpl : IAbleToHaveIdImpl
	{
		IStructureItemWithSecurity StructureItemWithSecurity { get; }
	}
}

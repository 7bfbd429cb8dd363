/*
 * Declares the contract for one item of a row property definition, which can be deleted and
 * carries an id; the simple row item contract builds on it.
 */
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IRowPropertyDefinitionItemImpl : IDeleteableApiObjectImpl, IAbleToHaveIdImpl
	{
		IRowPropertyDefinitionItem RowPropertyDefinitionItem { get; }
	}
}

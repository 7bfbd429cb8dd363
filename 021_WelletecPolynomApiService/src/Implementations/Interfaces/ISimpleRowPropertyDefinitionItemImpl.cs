/*
 * Narrows the row definition item contract to items of simple rows; set definition items extend
 * it, so changes here reach them as well.
 */
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ISimpleRowPropertyDefinitionItemImpl : IRowPropertyDefinitionItemImpl
	{
		ISimpleRowPropertyDefinitionItem SimpleRowPropertyDefinitionItem { get; }
	}
}

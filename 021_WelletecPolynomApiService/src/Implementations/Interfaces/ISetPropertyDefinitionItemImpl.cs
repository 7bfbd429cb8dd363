/*
 * Specializes the simple row definition item contract for items of set definitions, which makes
 * them deletable and gives them an id through the row item base.
 */
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ISetPropertyDefinitionItemImpl : ISimpleRowPropertyDefinitionItemImpl
	{
		ISetPropertyDefinitionItem SetPropertyDefinitionItem { get; }
	}
}

/*
 * Narrows the property value owner contract to owners of a single value, as used by simple
 * conditions and table definition columns.
 */
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ISinglePropertyValueOwnerImpl : IPropertyValueOwnerImpl
	{
		ISinglePropertyValueOwner SinglePropertyValueOwner { get; }
	}
}

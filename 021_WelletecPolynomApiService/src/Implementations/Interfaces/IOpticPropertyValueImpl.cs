/*
 * Specializes the property value contract for optic values, adding access to the
 * IOpticPropertyValue beside the general IPropertyValue.
 */
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IOpticPropertyValueImpl : IPropertyValueImpl
	{
		IOpticPropertyValue OpticPropertyValue { get; }
	}
}

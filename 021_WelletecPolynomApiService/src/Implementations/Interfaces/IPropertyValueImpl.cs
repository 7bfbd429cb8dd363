/*
 * Declares the base contract for property values; typed value contracts such as string, RTF, set
 * and optic values extend it.
 */
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IPropertyValueImpl : IObjectImpl
	{
		IPropertyValue PropertyValue { get; }
	}
}

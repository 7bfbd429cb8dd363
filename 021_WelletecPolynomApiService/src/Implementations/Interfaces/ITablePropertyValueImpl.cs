/*
 * Extends IPropertyValueImpl with read-only access to an ITablePropertyValue instance from the
 * FullMdm interfaces namespace.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ITablePropertyValueImpl:
         IPropertyValueImpl
	{
		ITablePropertyValue TablePropertyValue { get; }
	}
}

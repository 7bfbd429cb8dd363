/*
 * Declares the contract for one row of a table property; each row owns properties, carries an id
 * and can be deleted.
 */
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ITablePropertyRowImpl :
		IPropertyOwnerImpl,
		IAbleToHaveIdImpl,
		IDeleteableApiObjectImpl
	{
		ITablePropertyRow TablePropertyRow { get; }
	}
}

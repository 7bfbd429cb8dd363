/*
 * Declares the internal contract for a permission: it can be renamed, described, coded, deleted
 * and identified by id, and it exposes the IPermission.
 */
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IPermissionImpl :
		IAbleToHaveChangeableNameImpl,
		IAbleToHaveDescriptionImpl,
		ICodeableApiObjectImpl,
		IDeleteableApiObjectImpl,
		IAbleToHaveIdImpl
	{
		IPermission Permission { get; }
	}
}

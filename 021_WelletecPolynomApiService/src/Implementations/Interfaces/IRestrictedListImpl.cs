/*
 * Declares the contract for a restricted list that can be renamed, described, coded and deleted,
 * and it exposes the IRestrictedList.
 */
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IRestrictedListImpl :
		IAbleToHaveChangeableNameImpl,
		IAbleToHaveDescriptionImpl,
		ICodeableApiObjectImpl,
		IDeleteableApiObjectImpl
	{
		IRestrictedList RestrictedList { get; }
	}
}

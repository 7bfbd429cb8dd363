/*
 * Declares the contract for a stored condition that can be renamed and deleted, exposing the
 * IStoredCondition.
 */
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IStoredConditionImpl : IAbleToHaveChangeableNameImpl, IDeleteableApiObjectImpl
	{
		IStoredCondition StoredCondition { get; }
	}
}

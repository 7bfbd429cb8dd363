/*
 * Declares the contract for objects that a search condition can target, exposing the
 * ISearchConditionTargetQualifier.
 */
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ISearchConditionTargetQualifierImpl : IObjectImpl
	{
		ISearchConditionTargetQualifier SearchConditionTargetQualifier { get; }
	}
}

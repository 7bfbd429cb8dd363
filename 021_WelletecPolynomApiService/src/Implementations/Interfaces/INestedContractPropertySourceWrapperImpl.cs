/*
 * Declares the contract for a nested contract property source wrapper that can serve as a target
 * for both formulas and search conditions.
 */
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface INestedContractPropertySourceWrapperImpl : IFormulaTargetQualifierImpl, ISearchConditionTargetQualifierImpl
	{
		INestedContractPropertySourceWrapper NestedContractPropertySourceWrapper { get; }
	}
}

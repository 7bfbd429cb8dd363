using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IContractPropertySource.
/// </summary>
internal interface IContractPropertySourceImpl : ISinglePropertyValueOwnerImpl, IPropertyQualifierImpl, IAbsoluteCodeableApiObjectImpl, IFormulaTargetQualifierImpl, ISearchConditionTargetQualifierImpl
{
    Welletec.Polynom.Api.IContractPropertySource ContractPropertySource { get; }
}

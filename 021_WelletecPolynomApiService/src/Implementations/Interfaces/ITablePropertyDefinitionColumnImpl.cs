/*
 * Declares the contract for a column of a table property definition, which acts as a contract
 * property source, single value owner, property qualifier and formula and search target, and has
 * both an id and an absolute code.
 */
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ITablePropertyDefinitionColumnImpl :
		IContractPropertySourceImpl,
		ISinglePropertyValueOwnerImpl,
		IPropertyQualifierImpl,
		IAbleToHaveIdImpl,
		IAbsoluteCodeableApiObjectImpl,
		IFormulaTargetQualifierImpl,
		ISearchConditionTargetQualifierImpl
	{
		ITablePropertyDefinitionColumn TablePropertyDefinitionColumn { get; }
	}
}

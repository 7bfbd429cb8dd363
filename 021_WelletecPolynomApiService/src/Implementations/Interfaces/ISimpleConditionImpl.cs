/*
 * Declares the contract for a simple condition: a condition that also owns exactly the single
 * property value that the single-value owner contract describes.
 */
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ISimpleConditionImpl :
		IConditionImpl,
		ISinglePropertyValueOwnerImpl
	{
		ISimpleCondition SimpleCondition { get; }
	}
}

/*
 * Declares the shared contract for every kind of property definition: it is deletable, codeable
 * both locally and absolutely, belongs to a base group, acts as a property qualifier, and can be
 * renamed and described.
 */
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IPropertyDefinitionImpl :
		IDeleteableApiObjectImpl,
		ICodeableApiObjectImpl,
		IAbsoluteCodeableApiObjectImpl,
		IBaseGroupMemberImpl,
		IPropertyQualifierImpl,
		IAbleToHaveChangeableNameImpl,
		IAbleToHaveDescriptionImpl
	{
		IPropertyDefinition PropertyDefinition { get; }
	}
}

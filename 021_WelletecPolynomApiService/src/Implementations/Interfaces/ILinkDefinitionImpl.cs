/*
 * Describes a link definition as a deletable, codeable, absolute-codeable base group member with a
 * name, description, concept appointing and an id, and exposes its wrapper-layer object.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface ILinkDefinitionImpl : IDeleteableApiObjectImpl, ICodeableApiObjectImpl, IAbsoluteCodeableApiObjectImpl, IBaseGroupMemberImpl, IAbleToHaveNameImpl, IAbleToHaveDescriptionImpl, IConceptAppointerImpl, IAbleToHaveIdImpl
{
    ILinkDefinition LinkDefinition { get; }
}

/*
 * Builds the enum definition item on the simple row definition item contract, with a getter that
 * exposes its wrapper-layer counterpart.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IEnumPropertyDefinitionItemImpl : ISimpleRowPropertyDefinitionItemImpl
{
    IEnumPropertyDefinitionItem EnumPropertyDefinitionItem { get; }
}

/*
 * Builds the enum property definition on the simple row property definition contract and adds a
 * getter for the wrapper-layer enum definition.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IEnumPropertyDefinitionImpl : ISimpleRowPropertyDefinitionImpl
{
    IEnumPropertyDefinition EnumPropertyDefinition { get; }
}

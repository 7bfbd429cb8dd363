/*
 * Narrows the described-enum property definition contract to integers and exposes the matching
 * wrapper-layer definition through its own getter.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IEnumIntPropertyDefinitionImpl : IEnumWithDescriptionPropertyDefinitionImpl
{
    IEnumIntPropertyDefinition EnumIntPropertyDefinition { get; }
}

/*
 * Narrows the described-enum property definition contract to strings and exposes the matching
 * wrapper-layer definition through its own getter.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IEnumStringPropertyDefinitionImpl : IEnumWithDescriptionPropertyDefinitionImpl
{
    IEnumStringPropertyDefinition EnumStringPropertyDefinition { get; }
}

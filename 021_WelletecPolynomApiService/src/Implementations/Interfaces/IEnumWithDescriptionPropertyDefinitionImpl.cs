/*
 * Is shared by the bool, double, int and string enum property definitions, and layers a
 * wrapper-layer described-enum definition getter on the row property definition contract.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IEnumWithDescriptionPropertyDefinitionImpl : IRowPropertyDefinitionImpl
{
    IEnumWithDescriptionPropertyDefinition EnumWithDescriptionPropertyDefinition { get; }
}

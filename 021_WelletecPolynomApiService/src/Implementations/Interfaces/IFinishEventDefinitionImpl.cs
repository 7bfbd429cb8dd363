/*
 * Combines the business process item definition contract with its input-command variant, and adds
 * a getter for the wrapper-layer finish event definition.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IFinishEventDefinitionImpl : IBusinessProcessItemDefinitionImpl, IBusinessProcessItemDefinitionWithInputCommandImpl
{
    IFinishEventDefinition FinishEventDefinition { get; }
}

/*
 * Adds to the business process item definition contract a getter for the wrapper-layer gateway
 * definition.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IGatewayDefinitionImpl : IBusinessProcessItemDefinitionImpl
{
    IGatewayDefinition GatewayDefinition { get; }
}

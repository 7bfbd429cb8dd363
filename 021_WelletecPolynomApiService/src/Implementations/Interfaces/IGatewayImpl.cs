/*
 * Adds to the business process item contract a getter for the wrapper-layer gateway.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IGatewayImpl : IBusinessProcessItemImpl
{
    IGateway Gateway { get; }
}

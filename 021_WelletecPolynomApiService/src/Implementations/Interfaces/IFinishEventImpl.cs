/*
 * Adds to the business process item contract a getter for the wrapper-layer finish event behind
 * the implementation.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IFinishEventImpl : IBusinessProcessItemImpl
{
    IFinishEvent FinishEvent { get; }
}

/*
 * Adds to the base object contract a getter for the wrapper-layer join points count behind the
 * implementation.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IJoinPointsCountImpl : IObjectImpl
{
    IJoinPointsCount JoinPointsCount { get; }
}

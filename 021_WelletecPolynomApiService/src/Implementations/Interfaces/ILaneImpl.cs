/*
 * Adds to the base object contract a getter for the wrapper-layer lane.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface ILaneImpl : IObjectImpl
{
    ILane Lane { get; }
}

/*
 * Adds to the id contract a getter for the wrapper-layer locatable object; the linkable and
 * element contracts build on it.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface ILocateableApiObjectImpl : IAbleToHaveIdImpl
{
    ILocateableApiObject LocateableApiObject { get; }
}

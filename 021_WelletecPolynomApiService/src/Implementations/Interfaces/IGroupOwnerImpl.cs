/*
 * Extends the base group owner contract with a getter for the wrapper-layer group owner; the group
 * contract builds on it.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IGroupOwnerImpl : IBaseGroupOwnerImpl
{
    IGroupOwner GroupOwner
    {
        get;
    }
}

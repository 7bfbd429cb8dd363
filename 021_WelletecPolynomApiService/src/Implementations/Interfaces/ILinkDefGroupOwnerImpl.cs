/*
 * Is shared by the link definition catalog and group, extending the base group owner contract with
 * a getter for the wrapper-layer owner.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface ILinkDefGroupOwnerImpl : IBaseGroupOwnerImpl
{
    ILinkDefGroupOwner LinkDefGroupOwner
    {
        get;
    }
}

/*
 * Makes a link definition group a deletable base group that can own further link definition
 * groups, exposing its wrapper-layer object.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface ILinkDefGroupImpl : IBaseGroupImpl, ILinkDefGroupOwnerImpl, IDeleteableApiObjectImpl
{
    ILinkDefGroup LinkDefGroup
    {
        get;
    }
}

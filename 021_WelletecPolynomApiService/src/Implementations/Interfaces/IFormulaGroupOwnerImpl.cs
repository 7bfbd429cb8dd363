/*
 * Is shared by the formula catalog and formula group, extending the base group owner contract with
 * a getter for the wrapper-layer formula group owner.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IFormulaGroupOwnerImpl : IBaseGroupOwnerImpl
{
    IFormulaGroupOwner FormulaGroupOwner
    {
        get;
    }
}

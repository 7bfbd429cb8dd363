/*
 * Makes the formula catalog a base catalog that owns formula groups, with a getter for the
 * wrapper-layer formula catalog.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IFormulaCatalogImpl : IBaseCatalogImpl, IFormulaGroupOwnerImpl
{
    IFormulaCatalog FormulaCatalog
    {
        get;
    }
}

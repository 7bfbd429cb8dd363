/*
 * Adds to the id-bearing object contract two getters for the formula appointer, one typed from the
 * wrapper interfaces and one from the formulas model namespace.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IFormulaAppointerImpl : IAbleToHaveIdImpl, IObjectImpl
{
    IFormulaAppointer FormulaAppointer
    {
        get;
    }
    /// <summary>
    /// This name is fully qualified because the imported wrapper namespace already binds the simple
    /// name IFormulaAppointer, which the getter above uses.
    /// </summary>
    Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.IFormulaAppointer ModelFormulaAppointer
    {
        get;
    }
}

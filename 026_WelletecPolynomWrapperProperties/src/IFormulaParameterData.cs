/*
 * Declares a named formula parameter with a string body and a settable reference back to its
 * owning formula.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties
{
    public interface IFormulaParameterData : IAbleToHaveNameData, IAbleToHaveIdData
    {
        string Body {get; set;}

        IFormulaData OwnerFormula {get; set;}
    }
}

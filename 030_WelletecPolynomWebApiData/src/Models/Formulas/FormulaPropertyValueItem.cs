/*
 * Pairs a property's formula information with the contract and definition it applies to, each
 * referenced by identity only; it has no base class and no logic.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Formulas
{
    public class FormulaPropertyValueItem : IFormulaPropertyValueItem
    {
        public IPropertyFormulaInfo PropertyFormulaInfo { get; set; }

        public IIdentifiableObject Contract { get; set; }

        public IIdentifiableObject Definition { get; set; }
    }
}

/*
 * A plain data holder tying a formula to the classifiable object it is appointed to, with a target
 * qualifier and an ordering position.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Formulas
{
    public class AppointedFormula : IdentifiableObject, IAppointedFormula
    {
        public IFormula Formula { get; set; }

        public IClassifiableObject FormulaAppointer { get; set; }

        public IFormulaTargetQualifier FormulaTargetQualifier { get; set; }

        public int Position { get; set; }

        /// <summary>
        /// The new modifier hides the inherited WriteAccess, so a caller holding the base type
        /// reads the base member, not this one.
        /// </summary>
        [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
        public new bool WriteAccess { get; set; }
    }
}

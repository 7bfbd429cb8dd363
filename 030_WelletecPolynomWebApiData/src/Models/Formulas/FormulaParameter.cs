/*
 * One parameter of a formula, carrying its own body text and a position, and pointing back to its
 * formula only through an identifiable reference, not the full formula object.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Formulas
{
    public class FormulaParameter : NamedObject, IFormulaParameter
    {
        public new string Id { get; set; }

        public string Body { get; set; }

        public int Position { get; set; }

        public IIdentifiableObject Formula { get; set; }

        [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
        public new bool WriteAccess { get; set; }
    }
}

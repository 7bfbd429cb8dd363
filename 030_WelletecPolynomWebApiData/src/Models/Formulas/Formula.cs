/*
 * Describes one formula: its code, description, body text, an owner group referenced by identity
 * only, and its parameter list, which starts empty.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Formulas
{
    public class Formula : NamedObject, IFormula
    {
        /// <summary>
        /// Hides the inherited Id with a string that starts empty, so an unset Id reads as an empty
        /// string rather than null.
        /// </summary>
        public new string Id { get; set; } = string.Empty;

        public string Code { get; set; }

        public string Description { get; set; }

        public IIdentifiableObject OwnerGroup { get; set; }

        public string Body { get; set; }

        public List<IFormulaParameter> Parameters { get; set; } = [];

        [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
        public new bool WriteAccess { get; set; }
    }
}

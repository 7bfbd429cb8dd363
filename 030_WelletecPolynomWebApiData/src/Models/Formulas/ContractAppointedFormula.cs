/*
 * Groups the formula appointments and nested items under one named contract, with a system-object
 * flag; both lists start empty, so they can be appended to without a null check.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Formulas
{
    public class ContractAppointedFormula : NamedObject, IContractAppointedFormula
    {
        public new string Id { get; set; }

        public bool IsSystemObject { get; set; }

        public List<IAppointedFormula> AppointedFormulas { get; set; } = [];

        public List<INestedItem> NestedItems { get; set; } = [];

        [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
        public new bool WriteAccess { get; set; }
    }
}

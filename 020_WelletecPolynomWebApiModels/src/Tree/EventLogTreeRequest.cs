/*
 * Carries the filter text and mode, an optional From and To pair of unsigned 64-bit values, and a
 * Refresh flag for the event log tree.
 */
using Welletec.Polynom.Web.Api.Data.Tree;
using Welletec.Polynom.Web.Api.Models.Common;
using TreeFilterOptions = Welletec.Polynom.Web.Api.Data.Interfaces.Enums.TreeFilterOptions;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class EventLogTreeRequest : WebApiRequest
    {
        public string? FilterString { get; set; }

        public TreeFilterOptions FilterOptions { get; set; } = TreeFilterOptions.Name;

        /// <summary>
        /// Both bounds are nullable, so either one can be omitted.
        /// </summary>
        public ulong? From { get; set; }

        public ulong? To { get; set; }

        public bool Refresh { get; set; }
    }
}

using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Search
{
    /// <summary>
    ///     Условие поиска
    /// </summary>
    public class Condition : AccessControlObject, ICondition
    {
        /// <inheritdoc />
        public string Id { get; set; }

        /// <summary>
        ///     Признак того, что условие включено
        /// </summary>
        public bool Enabled { get; set; }
    }
}

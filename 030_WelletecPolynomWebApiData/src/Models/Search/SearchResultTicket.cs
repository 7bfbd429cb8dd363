using System;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Search
{
    /// <inheritdoc cref="ISearchResultTicket"/>
    public class SearchResultTicket : NamedObject, ISearchResultTicket
    {
        #region ================ Свойства

        /// <inheritdoc/>
        public int IconCode { get; set; }

        /// <inheritdoc/>
        public int? IconColor { get; set; }

        /// <inheritdoc/>
        public string Number { get; set; }

        /// <inheritdoc/>
        [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
        public bool WriteAccess { get; set; }

        #endregion
    }
}

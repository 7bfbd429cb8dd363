using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Data.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Search
{
    /// <inheritdoc cref="ISearchResultItem"/>
    public class SearchResultItem : ClassifiableObject, ISearchResultItem
    {
        #region ================ Свойства

        /// <inheritdoc/>
        public string Id { get; set; }

        /// <inheritdoc/>
        public List<ISearchResultItem> InnerObjects { get; set; }

        /// <inheritdoc/>
        public string PropertyName { get; set; }

        /// <inheritdoc/>
        public string PropertyValue { get; set; }

        /// <inheritdoc/>
        public Applicability Applicability { get; set; } = Applicability.Applicable;

        #endregion
    }
}

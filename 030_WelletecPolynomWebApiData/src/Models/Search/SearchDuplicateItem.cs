using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Data.Models.Classification;

namespace Welletec.Polynom.Web.Api.Data.Models.Search
{
    /// <inheritdoc cref="ISearchDuplicateItem"/>
    public class SearchDuplicateItem : ClassifiableObject, ISearchDuplicateItem
    {
        #region ================ Свойства

        /// <inheritdoc/>
        public bool IsOriginal { get; set; }

        /// <inheritdoc/>
        public bool IsChecked { get; set; }

        #endregion
    }
}

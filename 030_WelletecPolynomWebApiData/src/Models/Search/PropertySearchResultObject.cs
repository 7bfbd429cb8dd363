using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Data.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Search
{
    /// <inheritdoc cref="IPropertySearchResultObject"/>
    public class PropertySearchResultObject : ClassifiableObject, IPropertySearchResultObject
    {
        #region ================ Свойства

        /// <inheritdoc/>
        public INamedObject TableRow { get; set; }

        /// <inheritdoc/>
        public Applicability Applicability { get; set; } = Applicability.Applicable;

        /// <inheritdoc/>
        public List<IPropertySearchResultObject> InnerObjects { get; set; } = new();

        /// <inheritdoc/>
        public List<List<INamedObject>> MultiClassificationPaths { get; set; } = new();

        #endregion
    }
}

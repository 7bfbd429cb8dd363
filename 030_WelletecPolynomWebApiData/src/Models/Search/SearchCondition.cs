using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Metadata;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;

namespace Welletec.Polynom.Web.Api.Data.Models.Search
{
    /// <inheritdoc cref="ISearchCondition"/>
    public class SearchCondition : Condition, ISearchCondition
    {
        #region ================ Свойства

        /// <inheritdoc/>
        public string ConceptName { get; set; }

        /// <inheritdoc/>
        public string PropertyName { get; set; }

        /// <inheritdoc/>
        public bool IsConceptedProperty { get; set; }

        /// <inheritdoc/>
        public IPropertyDefinitionWithItems PropertyDefinition { get; set; }

        /// <inheritdoc/>
        public IPropertyDefinitionMetadata DefinitionMetaData { get; set; }

        /// <inheritdoc/>
        public IIdentifiableObject SearchConditionTargetQualifier { get; set; }
        #endregion
    }
}

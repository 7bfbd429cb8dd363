using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using System;

namespace Welletec.Polynom.Web.Api.Data.Models.Search
{
    /// <inheritdoc cref="ISearchPropertyQualifier"/>
    public class SearchPropertyQualifier : IdentifiableObject, ISearchPropertyQualifier
    {
        #region ================ Свойства

        /// <inheritdoc/>
        public string Id { get; set; }

        /// <inheritdoc/>
        public IPropertyDefinition PropertyDefinition { get; set; }

        /// <inheritdoc/>
        public IConceptPropertySource ConceptPropertySource { get; set; }

        /// <inheritdoc/>
        [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
        public bool WriteAccess { get; set; }

        #endregion
    }
}

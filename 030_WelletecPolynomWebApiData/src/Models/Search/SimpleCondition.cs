using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Search
{
    /// <inheritdoc cref="ISimpleCondition"/>
    public class SimpleCondition : Condition, ISimpleCondition
    {
        #region ================ Свойства

        /// <inheritdoc/>
        public IIdentifiableObject Contract { get; set; }

        /// <inheritdoc/>
        public IIdentifiableObject Definition { get; set; }

        /// <inheritdoc/>
        public IIdentifiableObject LinkDefinitionEnd { get; set; }

        /// <inheritdoc/>
        public IIdentifiableObject SearchConditionTargetQualifier { get; set; }

        /// <inheritdoc/>
        public int Operation { get; set; }

        /// <inheritdoc/>
        public int Options { get; set; }

        /// <inheritdoc/>
        public new IIdentifiableObject Value { get; set; }

        #endregion
    }
}

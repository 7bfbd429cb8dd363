using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.Container;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;
using System;

namespace Welletec.Polynom.Web.Api.Data.Models.Search
{
    /// <inheritdoc cref="IStoredCondition"/>
    public class StoredCondition : NamedObject, IStoredCondition
    {
        #region ================ Свойства

        /// <inheritdoc/>
        public IIdentifiableObject UserOptions { get; set; }

        /// <inheritdoc/>
        public IComplexCondition Condition { get; set; }

        /// <inheritdoc/>
        public IIdentifiableObject OwnerScope { get; set; }

        /// <inheritdoc/>
        [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
        public bool WriteAccess { get; set; }

        /// <inheritdoc/>
        public IAblePropertyDefinitions Definitions { get; set; } = new AblePropertyDefinitions();

        /// <inheritdoc/>
        public IAbleMeasureEntities MeasureEntities { get; set; } = new AbleMeasureEntities();

        /// <inheritdoc/>
        public IAbleMeasureUnits MeasureUnits { get; set; } = new AbleMeasureUnits();

        /// <inheritdoc/>
        public IAblePropertyValues Values { get; set; } = new AblePropertyValues();

        #endregion
    }
}

using Welletec.Polynom.Web.Api.Data.Interfaces.Models.RestrictedLists;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.RestrictedLists
{
    /// <inheritdoc cref="IRestrictedListGroupPropertyOwnerItem"/>
    public class RestrictedListGroupPropertyOwnerItem : AccessControlObject, IRestrictedListGroupPropertyOwnerItem
    {
        #region ================ Свойства

        /// <inheritdoc/>
        public INamedObject RestrictedList { get; set; }

        /// <inheritdoc/>
        public INamedObject GroupPropertyOwner { get; set; }

        /// <inheritdoc/>
        public bool Value { get; set; }

        #endregion
    }
}

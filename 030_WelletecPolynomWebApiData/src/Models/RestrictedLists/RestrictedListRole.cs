using Welletec.Polynom.Web.Api.Data.Interfaces.Models.RestrictedLists;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.RestrictedLists
{
    /// <inheritdoc cref="IRestrictedListRole"/>
    public class RestrictedListRole : AccessControlObject, IRestrictedListRole
    {
        #region ================ Свойства

        /// <inheritdoc/>
        public IIdentifiableObject Role { get; set; }

        /// <inheritdoc/>
        public IIdentifiableObject RestrictedList { get; set; }

        /// <inheritdoc/>
        public bool Value { get; set; }

        /// <inheritdoc/>
        public string Name { get; set; }

        #endregion
    }
}

using Welletec.Polynom.Web.Api.Data.Interfaces.Models.RestrictedLists;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using System;

namespace Welletec.Polynom.Web.Api.Data.Models.RestrictedLists
{
    /// <inheritdoc cref="IRestrictedList"/>
    public class RestrictedList : NamedObject, IRestrictedList
    {
        #region ================ Свойства

        /// <inheritdoc/>
        public string Description { get; set; }

        /// <inheritdoc/>
        public string Code { get; set; }

        /// <inheritdoc/>
        public bool IsMandatory { get; set; }

        /// <inheritdoc/>
        [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
        public bool WriteAccess { get; set; }

        #endregion
    }
}

using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Root;
using System;

namespace Welletec.Polynom.Web.Api.Data.Models.Root
{
    /// <inheritdoc cref="IWebServerDescription"/>
    public class WebServerDescription : IWebServerDescription
    {
        #region ================ Свойства

        /// <inheritdoc/>
        public string Identifier { get; set; } = string.Empty;

        /// <inheritdoc/>
        public string Version { get; set; } = string.Empty;

        /// <inheritdoc/>
        public Guid ProductId { get; set; } = Guid.Empty;

        /// <inheritdoc/>
        public WebServerMode Mode { get; set; }

        #endregion
    }
}

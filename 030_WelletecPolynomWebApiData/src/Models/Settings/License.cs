using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Settings;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Settings;

/// <inheritdoc cref="ILicense"/>
public class License : AccessControlObject, ILicense
{
    /// <inheritdoc cref="ILicense.Description"/>
    public string Description { get; set; }

    /// <inheritdoc cref="ILicense.Info"/>
    public string Info { get; set; }

    /// <inheritdoc cref="ILicense.CanReleased"/>
    public bool CanReleased { get; set; }
}

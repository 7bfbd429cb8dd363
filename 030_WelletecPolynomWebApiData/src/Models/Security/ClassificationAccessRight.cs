using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Security;

/// <inheritdoc cref="IClassificationAccessRight"/>
public class ClassificationAccessRight :
    IdentifiableObject,
    IClassificationAccessRight
{
    /// <inheritdoc cref="IClassificationAccessRight.AccessRight"/>
    public AccessRights AccessRight { get; set; } = AccessRights.None;
}

using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Security;

/// <inheritdoc cref="IStructureItemWithSecurity"/>
public class StructureItemWithSecurity: AccessControlObject, IStructureItemWithSecurity
{
    /// <inheritdoc cref="IHaveId.Id"/>
    public string Id { get; set; }

    /// <inheritdoc cref="IStructureItemWithSecurity.Security"/>
    public IIdentifiableObject Security { get; set; }
}

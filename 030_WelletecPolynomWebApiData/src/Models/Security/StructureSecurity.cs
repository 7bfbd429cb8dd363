using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Security;

/// <inheritdoc cref="IStructureSecurity"/>
public class StructureSecurity: AccessControlObject, IStructureSecurity
{
    /// <inheritdoc cref="IStructureSecurity.StructureItem"/>
    public IStructureItemWithSecurity StructureItem { get; set; }
}

namespace Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;

using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Models.Properties;

/// <inheritdoc cref="IContractRef"/>
public class ContractRef : ContractBase, IContractRef
{
    /// <inheritdoc />
    public bool CanUnassign { get; set; }

    /// <inheritdoc />
    public Plugins.Contracts.Interfaces.Models.Base.INamedObject? SuperConcept { get; set; }

    /// <inheritdoc />
    public List<IContractPropertySourceRef> Properties { get; set; } = new List<IContractPropertySourceRef>();

    /// <inheritdoc />
    public bool OwnPropertyValues { get; set; } = true;
}

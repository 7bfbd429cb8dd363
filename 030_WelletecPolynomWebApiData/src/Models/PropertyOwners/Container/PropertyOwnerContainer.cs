namespace Welletec.Polynom.Web.Api.Data.Models.PropertyOwners.Container;

using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.Container;

/// <inheritdoc cref="IPropertyOwnerContainer"/>
public class PropertyOwnerContainer : PropertyValueContainer, IPropertyOwnerContainer
{
    /// <inheritdoc />
    public List<IContractRef> AllContracts { get; set; } = new List<IContractRef>();
}

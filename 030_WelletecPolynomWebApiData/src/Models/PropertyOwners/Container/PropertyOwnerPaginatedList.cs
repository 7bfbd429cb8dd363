namespace Welletec.Polynom.Web.Api.Data.Models.PropertyOwners.Container;

using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.Container;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

/// <inheritdoc cref="IPropertyOwnerContainer"/>
public class PropertyOwnerPaginatedList : PaginatedList<PropertyOwnerRef>, IPropertyOwnerContainer
{
    /// <inheritdoc />
    public List<IContractRef> AllContracts { get; set; } = new List<IContractRef>();

    /// <inheritdoc />
    public IAblePropertyDefinitions Definitions { get; set; } = new AblePropertyDefinitions();

    /// <inheritdoc />
    public IAblePropertyValues Values { get; set; } = new AblePropertyValues();

    /// <inheritdoc />
    public IAbleMeasureEntities MeasureEntities { get; set; } = new AbleMeasureEntities();

    /// <inheritdoc />
    public IAbleMeasureUnits MeasureUnits { get; set; } = new AbleMeasureUnits();
}

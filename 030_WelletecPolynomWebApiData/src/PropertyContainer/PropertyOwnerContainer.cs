/*
 * Bundles contracts, property definitions, measure entities and units, property values and owner
 * references into one object. Every member starts as an empty instance rather than null.
 */
#region using

using System.Collections.Generic;

#endregion

namespace Welletec.Polynom.Web.Api.Data.PropertyContainer;

public class PropertyOwnerContainer
{
    public List<ContractRef> Contracts { get; set; } = [];

    public AblePropertyDefinitions Definitions { get; set; } = new();

    public AbleMeasureEntities MeasureEntities { get; set; } = new();

    public AbleMeasureUnits MeasureUnits { get; set; } = new();

    public AblePropertyValues Values { get; set; } = new();

    public List<PropertyOwnerRef> Items { get; set; } = [];
}

using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.PropertyOwner;
using Welletec.Polynom.Web.Api.Data.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Definition.Base;
using Welletec.Polynom.Web.Api.Data.Models.PropertyOwners.Container;
using Welletec.Polynom.Web.Api.Data.Responses;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

// Response models of the property area that 030 declares as interfaces only.

/// <summary>A property definition catalog (IPropertyDefinitionCatalog).</summary>
public class PropertyDefinitionCatalogModel : ClassifiableCatalog, IPropertyDefinitionCatalog
{
    public string Id { get; set; } = string.Empty;

    public string Location { get; set; } = string.Empty;

    public Applicability Applicability { get; set; }
}

/// <summary>A property definition group (IPropertyDefinitionGroup).</summary>
public class PropertyDefinitionGroupModel : ClassifiableGroup, IPropertyDefinitionGroup
{
    public string Id { get; set; } = string.Empty;

    public string Location { get; set; } = string.Empty;

    public Applicability Applicability { get; set; }
}

/// <summary>An item of a set definition.</summary>
public class SetPropertyDefinitionItemModel : SimpleRowPropertyDefinitionItem, ISetPropertyDefinitionItem
{
    public string? Description { get; set; }
}

/// <summary>An item of an enumeration definition.</summary>
public class EnumPropertyDefinitionItemModel : SimpleRowPropertyDefinitionItem, IEnumPropertyDefinitionItem
{
    public string? Description { get; set; }
}

/// <summary>One property of an owner: the owner's container narrowed to that property.</summary>
public class PropertyResponse : PropertyOwnerResponse, IPropertyResponse
{
}

/// <summary>A page of the property owners of a group, with their shared contracts, values and definitions.</summary>
public class GetPropertiesByGroupResponse : PropertyOwnerPaginatedList, IGetPropertiesByGroupResponse
{
}

/// <summary>The owner after its values were set.</summary>
public class SetPropertyValuesResponse : PropertyOwnerResponse, ISetPropertyValuesResponse
{
}

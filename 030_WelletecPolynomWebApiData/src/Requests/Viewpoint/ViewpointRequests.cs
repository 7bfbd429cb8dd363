using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Identifiers;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Viewpoint;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Viewpoint;

// The request classes of the viewpoint, viewpoint group and viewpoint catalog actions, shaped as
// their document and element siblings.

/// <inheritdoc cref="ICreateViewpointGroupRequest" />
public class CreateViewpointGroupRequest : WebApiRequest, ICreateViewpointGroupRequest
{
    public IIdentifiableObject ParentGroup { get; set; } = null!;

    public string Name { get; set; } = string.Empty;
}

/// <inheritdoc cref="IUpdateViewpointGroupRequest" />
public class UpdateViewpointGroupRequest : UpdateRequest, IUpdateViewpointGroupRequest
{
    public Optional<string?> Name { get; set; }

    public Optional<string?> Description { get; set; }

    public Optional<int> IconCode { get; set; }
}

/// <inheritdoc cref="IUpdateViewpointCatalogRequest" />
public class UpdateViewpointCatalogRequest : UpdateRequest, IUpdateViewpointCatalogRequest
{
    public Optional<string?> Name { get; set; }
}

/// <inheritdoc cref="ICreateViewpointRequest" />
public class CreateViewpointRequest : WebApiRequest, ICreateViewpointRequest
{
    public IIdentifiableObject ParentGroup { get; set; } = null!;

    public string Name { get; set; } = string.Empty;
}

/// <inheritdoc cref="ICreateViewpointWithValuesRequest" />
public class CreateViewpointWithValuesRequest : WebApiRequest, ICreateViewpointWithValuesRequest
{
    public IIdentifiableObject ViewpointGroup { get; set; } = null!;

    public List<IPropertyValueItem> Properties { get; set; } = [];

    public List<IIdentifiableObject> AddedOwnConcepts { get; set; } = [];

    public IAblePropertyValuesRequest Values { get; set; } = new AblePropertyValuesRequest();
}

/// <inheritdoc cref="IUpdateViewpointRequest" />
public class UpdateViewpointRequest : UpdateRequest, IUpdateViewpointRequest
{
    public Optional<string?> Name { get; set; }
}

/// <inheritdoc cref="ILinkViewpointsToElementRequest" />
public class LinkViewpointsToElementRequest : WebApiRequest, ILinkViewpointsToElementRequest
{
    public IIdentifiableObject? Element { get; set; }

    public List<IIdentifiableObject> Viewpoints { get; set; } = [];
}

/// <inheritdoc cref="IUnlinkViewpointsFromElementRequest" />
public class UnlinkViewpointsFromElementRequest : WebApiRequest, IUnlinkViewpointsFromElementRequest
{
    public IIdentifiableObject? Element { get; set; }

    public List<IIdentifiableObject> Viewpoints { get; set; } = [];
}

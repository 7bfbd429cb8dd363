using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Material;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

namespace Welletec.Polynom.Web.Api.Data.Requests.Material;

/// <inheritdoc cref="ICreateMaterial"/>
public class CreateMaterial : WebApiRequest, ICreateMaterial
{
    /// <inheritdoc/>
    public IIdentifiableObject Assortment { get; set; }

    /// <inheritdoc/>
    public IIdentifiableObject MaterialGroup { get; set; }

    /// <inheritdoc/>
    public IIdentifiableObject MaterialDocument { get; set; }

    /// <inheritdoc/>
    public IIdentifiableObject StandardSpecificationsDocument { get; set; }

    /// <inheritdoc/>
    public List<IIdentifiableObject> AddedOwnConcepts { get; set; }

    /// <inheritdoc/>
    public List<IPropertyValueItem> Properties { get; set; }

    /// <inheritdoc/>
    public IAblePropertyValuesRequest PropertyValues { get; set; }
}

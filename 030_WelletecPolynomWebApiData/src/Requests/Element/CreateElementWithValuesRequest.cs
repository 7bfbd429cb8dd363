using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Element;

/// <inheritdoc />
public class CreateElementWithValuesRequest : WebApiRequest, ICreateElementWithValuesRequest
{
    /// <inheritdoc />
    public IIdentifiableObject? ElementGroup { get; set; }

    /// <inheritdoc />
    public List<IPropertyValueItem> Properties { get; set; } = [];

    /// <inheritdoc />
    public List<IIdentifiableObject> AddedOwnConcepts { get; set; } = [];

    /// <inheritdoc />
    public IAblePropertyValuesRequest Values { get; set; } = new AblePropertyValuesRequest();
}

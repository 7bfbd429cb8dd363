using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Assortment;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Assortment;

public class CreateAssortmentRequest : WebApiRequest, ICreateAssortmentRequest
{
    public IIdentifiableObject Material { get; set; }
    public IIdentifiableObject AssortmentGroup { get; set; }
    public IIdentifiableObject AssortmentDocument { get; set; }
    public IIdentifiableObject StandardSpecificationsDocument { get; set; }
    public List<IIdentifiableObject> AddedOwnConcepts { get; set; } = new();
    public List<IPropertyValueItem> Properties { get; set; } = new();
    public IAblePropertyValuesRequest PropertyValues { get; set; }
}

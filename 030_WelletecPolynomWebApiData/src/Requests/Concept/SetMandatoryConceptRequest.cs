using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Concept;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Concept;

public class SetMandatoryConceptRequest : WebApiRequest, ISetMandatoryConceptRequest
{
    public IIdentifiableObject AppointedConcept { get; set; }
    public bool IsMandatory { get; set; }
}

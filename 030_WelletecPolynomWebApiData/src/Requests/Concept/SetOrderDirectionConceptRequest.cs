using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Concept;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Concept;

public class SetOrderDirectionConceptRequest : WebApiRequest, ISetOrderDirectionConceptRequest
{
    public IIdentifiableObject ConceptAppointer { get; set; }
    public bool IsReverseOrder { get; set; }
}

using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.ClassificationObject;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.ClassificationObject;

public class UpdateClassIdRequest : UpdateRequest, IUpdateClassIdRequest
{
    public string ClassId { get; set; }
    public bool ChangeIdsForExistingObjects { get; set; }
}

using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Requests.File;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.File;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.File.AddToDocumentRequest))]
public interface IAddToDocumentRequest : IIdentifierRequest
{
    IIdentifiableObject? Document { get; set; }
    string FileName { get; set; }
    string TemporaryFileName { get; set; }
    DateTime CreationDate { get; set; }
    DateTime ModificationDate { get; set; }
}

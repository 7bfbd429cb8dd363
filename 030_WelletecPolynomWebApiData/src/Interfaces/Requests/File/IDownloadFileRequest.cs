using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.File;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.File;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.File.DownloadFileRequest))]
public interface IDownloadFileRequest
{
    string FileName { get; set; }
}

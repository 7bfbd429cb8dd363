using Welletec.Polynom.Web.Api.Data.Attributes.Types;

namespace Welletec.Polynom.Web.Api.Data.Attributes;

public class DownloadFileAttribute : FileMethodAttribute
{
    public DownloadFileAttribute() : base(FileMethodTypes.Blob, FileMethodIOTypes.Download) { }
}

using Welletec.Polynom.Web.Api.Data.Attributes.Types;

namespace Welletec.Polynom.Web.Api.Data.Attributes;

public class DownloadFileWithEventsAttribute : FileMethodAttribute
{
    public DownloadFileWithEventsAttribute() : base(FileMethodTypes.BlobWithEvents, FileMethodIOTypes.Download) { }
}

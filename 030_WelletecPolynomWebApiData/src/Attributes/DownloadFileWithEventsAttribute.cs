/*
 * Marks a method as a download of the BlobWithEvents kind by passing that kind and Download to the
 * shared file-method base attribute.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes.Types;

namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;

public class DownloadFileWithEventsAttribute : FileMethodAttribute
{
    public DownloadFileWithEventsAttribute() : base(FileMethodTypes.BlobWithEvents, FileMethodIOTypes.Download) { }
}

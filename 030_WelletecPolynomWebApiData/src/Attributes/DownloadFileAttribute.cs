/*
 * Marks a method as a blob download by passing Blob and Download to the shared file-method base
 * attribute.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes.Types;

namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;

public class DownloadFileAttribute : FileMethodAttribute
{
    public DownloadFileAttribute() : base(FileMethodTypes.Blob, FileMethodIOTypes.Download) { }
}

using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes.Types;

namespace Welletec.Polynom.Web.Api.Data.Attributes;

/// <summary>
/// Загрузка файла на сервер с событиями
/// </summary>
public class UploadFileWithEventsAttribute : FileMethodAttribute
{
    /// <summary>
    /// Same as UploadFileAttribute but passes FileMethodTypes.BlobWithEvents with FileMethodIOTypes.Upload, so the method is
    /// treated as an upload that raises events.
    /// </summary>
    public UploadFileWithEventsAttribute()
        : base(FileMethodTypes.BlobWithEvents, FileMethodIOTypes.Upload)
    {
    }
}

using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes.Types;

namespace Welletec.Polynom.Web.Api.Data.Attributes;

/// <summary>
/// Загрузка файла на сервер
/// </summary>
public class UploadFileAttribute : FileMethodAttribute
{
    /// <summary>
    /// Marks a method as a plain file upload by passing FileMethodTypes.Blob with FileMethodIOTypes.Upload to the base
    /// attribute.
    /// </summary>
    public UploadFileAttribute()
        : base(FileMethodTypes.Blob, FileMethodIOTypes.Upload)
    {
    }
}

namespace Welletec.Plm.FileArchiveService.Services;

/// <summary>
///     Результат частичной загрузке файла
/// </summary>
public record FileUploadStatus(
    /// <summary>Размер последнего загруженного фрагмента файла</summary>
    long UploadedFragmentSize);

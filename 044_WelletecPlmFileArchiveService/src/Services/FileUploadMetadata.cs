namespace Welletec.Plm.FileArchiveService.Services;

using System.Text.Json.Serialization;

/// <summary>
///     Файловые метаданные, необходимые для резюмируемой загрузки файла частями
/// </summary>
public record FileUploadMetadata
{
    /// <summary>Общий размер файла, ранее объявленный при инициализации сеанса загрузки</summary>
    [JsonPropertyName("length")]
    public long Length { get; init; }
    
    /// <summary>Хэш значение файла, необходимое для выполнения проверки целостности загруженного в архив содержимого</summary>
    [JsonPropertyName("hash")]
    public string Hash { get; init; }

    /// <summary>Время начала загрузки в формате UTC</summary>
    [JsonPropertyName("uploadStart")]
    public DateTime UploadStart { get; init; }

    /// <inheritdoc cref="FileUploadMetadata" />
    public FileUploadMetadata(long Length, string Hash)
    {
        // Both constructors set UploadStart to the current UTC time, so a session started here
        // always gets a UTC start stamp.
        this.Length = Length;
        this.Hash = Hash;
        this.UploadStart = DateTime.UtcNow;
    }

    [JsonConstructor]
    public FileUploadMetadata(
        long length,
        string hash,
        DateTime uploadStart)
        : this(length, hash)
    {
        // Only Local kind is rejected; Unspecified passes through unchanged, so a deserialized
        // value without a zone marker is kept as given and read as UTC.
        if (uploadStart.Kind == DateTimeKind.Local)
            throw new ArgumentException("Время начала загрузки должно быть задано в формате UTC");

        // Overrides the UtcNow value set by the chained constructor, so the stored start time
        // survives a JSON round trip.
        UploadStart = uploadStart;
    }
}

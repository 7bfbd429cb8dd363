namespace Welletec.Polynom.Api.Service.Internal.StorageTool;

/// <summary>
/// The data and log folders for a new blank database, as the client sends them (JSON).
/// </summary>
public record DatabaseServiceFieldsRecords(string DataPath, string LogPath);

using System.Text.Json.Serialization;
using Welletec.Common.Web.Converters;
using ActionType = Welletec.Common.Web.DataModels.ActionType;


namespace Welletec.Common.Web.Server;


/// <summary>
/// Per-queue summary used in listings. MessagesCount and ErrorsCount are separate counts. The JSON
/// names come from the attributes, not from the property names.
/// </summary>
public record SynchronizationQueueDto {

    #region = = = = = = = = = = Properties = = = = = = = = = =

    /// <summary>
    /// Наименование очереди
    /// </summary>
    [JsonPropertyName("name")]
    public string Name {
        get;
        set;
    } = string.Empty;


    /// <summary>
    /// Количество сообщений в очереди
    /// </summary>
    [JsonPropertyName("messagesCount")]
    public int MessagesCount {
        get;
        set;
    }


    /// <summary>
    /// Количество ошибок синхронизации в очереди
    /// </summary>
    [JsonPropertyName("errorsCount")]
    public int ErrorsCount {
        get;
        set;
    }

    #endregion
}

using System.Text.Json.Serialization;
using Welletec.Common.Web.Converters;
using ActionType = Welletec.Common.Web.DataModels.ActionType;


namespace Welletec.Common.Web.Server;


/// <summary>
/// Wire shape of one synchronisation error report. The JSON names are fixed by the attributes, so
/// renaming a property leaves the payload unchanged. Timestamp is read and written through
/// UtcDateTimeJsonConverter.
/// </summary>
public record SynchronizationErrorDto {

    #region = = = = = = = = = = Properties = = = = = = = = = =

    /// <summary>
    /// Дата сообщения
    /// </summary>
    [JsonPropertyName("timestamp")]
    [JsonConverter(typeof(UtcDateTimeJsonConverter))]
    public DateTime Timestamp {
        get;
        set;
    }


    /// <summary>
    /// Тип действия сообщения
    /// </summary>
    [JsonPropertyName("actionType")]
    public ActionType ActionType {
        get;
        set;
    }


    /// <summary>
    /// Название очереди
    /// </summary>
    [JsonPropertyName("queue")]
    public string Queue {
        get;
        set;
    } = string.Empty;


    /// <summary>
    /// Код ошибки
    /// </summary>
    [JsonPropertyName("code")]
    public int Code {
        get;
        set;
    }


    /// <summary>
    /// Описание ошибки
    /// </summary>
    [JsonPropertyName("description")]
    public string Description {
        get;
        set;
    } = string.Empty;


    /// <summary>
    /// Данные сообщения
    /// </summary>
    [JsonPropertyName("data")]
    public string? Data {
        // Data has no initializer, so it stays null when absent from the JSON. Queue and
        // Description fall back to empty strings instead.
        get;
        set;
    }

    #endregion
}

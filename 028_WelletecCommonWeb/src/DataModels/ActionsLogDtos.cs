// Actions log DTOs used by 003 ActionsLogController, ActionsLoggerMiddleware, DataModelsExtensions.
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.DataModels;

public record ActionsLogEntryDto
{
    [JsonPropertyName("timestamp")] public long Timestamp { get; set; }
    [JsonPropertyName("action")] public ActionType Action { get; set; }
    [JsonPropertyName("isSucceed")] public bool IsSucceed { get; set; }
    [JsonPropertyName("userId")] public Guid? UserId { get; set; }
    [JsonPropertyName("user"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public UserDto? User { get; set; }
    [JsonPropertyName("request")] public ActionsLogEntryRequestDto Request { get; set; } = new();
    [JsonPropertyName("response")] public ActionsLogEntryResponseDto Response { get; set; } = new();
}

public record ActionsLogEntryRequestDto
{
    [JsonPropertyName("from")] public string? From { get; set; }
    [JsonPropertyName("token")] public string? Token { get; set; }
    [JsonPropertyName("path")] public string? Path { get; set; }
    [JsonPropertyName("method")] public string? Method { get; set; }
    [JsonPropertyName("contentType")] public string? ContentType { get; set; }
    [JsonPropertyName("body")] public string? Body { get; set; }
}

public record ActionsLogEntryResponseDto
{
    [JsonPropertyName("status")] public int Status { get; set; }
    [JsonPropertyName("contentType")] public string? ContentType { get; set; }
    [JsonPropertyName("body")] public string? Body { get; set; }
}

public record ActionsLogFilterDto
{
    [JsonPropertyName("result")] public bool? Result { get; set; }
    [JsonPropertyName("fromTimestamp")] public long? FromTimestamp { get; set; }
    [JsonPropertyName("toTimestamp")] public long? ToTimestamp { get; set; }
    [JsonPropertyName("actions")] public List<ActionType>? Actions { get; set; }
    [JsonPropertyName("users")] public List<Guid>? Users { get; set; }
}

public record ActionsLogRequestDto
{
    [JsonPropertyName("count")] public int? Count { get; set; }
    [JsonPropertyName("page")] public int? Page { get; set; }
    [JsonPropertyName("filter")] public ActionsLogFilterDto? Filter { get; set; }
    [JsonPropertyName("withUsers")] public bool? WithUsers { get; set; }
}

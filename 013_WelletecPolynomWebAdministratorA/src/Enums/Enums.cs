/*
 * Enumerations for database type, session state and concurrency mode.
 */
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Administrator.Api.Enums;

/// <summary>
/// This enum has no string converter, so it serializes as a number; for example, SqlServer becomes
/// 2.
/// </summary>
public enum DbmsTypes
{
    None = 0,
    PostgreSql = 1,
    SqlServer = 2,
}

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum SessionState
{
    Active = 0,
    Disconnected = 1,
    Faulted = 2,
}

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum ConcurrencyMode
{
    None = 0,
    ReadWrite = 1,
    Write = 2,
}

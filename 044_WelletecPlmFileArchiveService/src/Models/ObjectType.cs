/*
 * Object kind that JSON writes and reads by member name, not number.
 */
using System.Text.Json.Serialization;

namespace Welletec.Plm.FileArchiveService.Models;

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum ObjectType
{
    File,
    View,
}

/*
 * Adds a Name, empty by default and ordered ahead of other JSON properties, plus a factory that
 * builds any NamedObject subtype with id, type and name.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

namespace Welletec.Polynom.Web.Api.Data.Base;

public class NamedObject : IdentifiableObject
{
    [JsonPropertyOrder(Int32.MinValue)]
    public string Name { get; set; } = string.Empty;

    public static T Create<T>(int objectId, IdentifiableObjectType typeId, string name) where T : NamedObject
    {
        var obj = Create<T>(objectId, typeId);
        obj.Name = name;
        return obj;
    }
}

using System.Text.Json;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes.Resolver;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Converters;

/// <summary>
/// Reads and writes an identifier as {"objectId": n, "typeId": n}; a bare number is an object id whose
/// type is <paramref name="defaultType"/>.
/// </summary>
internal static class IdentifierJson
{
    public static (int ObjectId, IdentifiableObjectType TypeId)? Read(ref Utf8JsonReader reader, IdentifiableObjectType defaultType)
    {
        if (reader.TokenType == JsonTokenType.Null)
        {
            return null;
        }
        if (reader.TokenType == JsonTokenType.Number)
        {
            return (reader.GetInt32(), defaultType);
        }
        if (reader.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException("An object identifier is expected.");
        }
        int objectId = 0;
        var typeId = defaultType;
        while (reader.Read() && reader.TokenType != JsonTokenType.EndObject)
        {
            var name = reader.GetString();
            reader.Read();
            if (string.Equals(name, "objectId", StringComparison.OrdinalIgnoreCase))
            {
                objectId = reader.GetInt32();
            }
            else if (string.Equals(name, "typeId", StringComparison.OrdinalIgnoreCase))
            {
                var type = reader.TokenType == JsonTokenType.String
                    ? Enum.Parse<IdentifiableObjectType>(reader.GetString()!, true)
                    : (IdentifiableObjectType)reader.GetInt32();
                if (type != IdentifiableObjectType.None)
                {
                    typeId = type;
                }
            }
            else
            {
                reader.Skip();
            }
        }
        return (objectId, typeId);
    }

    public static void Write(Utf8JsonWriter writer, int objectId, IdentifiableObjectType typeId)
    {
        writer.WriteStartObject();
        writer.WriteNumber("objectId", objectId);
        writer.WriteNumber("typeId", (int)typeId);
        writer.WriteEndObject();
    }
}

public class IdentifiableObjectConverter : JsonConverter<IIdentifiableObject>
{
    public override IIdentifiableObject? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        var id = IdentifierJson.Read(ref reader, IdentifiableObjectType.None);
        return id is null ? null : IdentifiableObject.Create(id.Value.ObjectId, id.Value.TypeId);
    }

    public override void Write(Utf8JsonWriter writer, IIdentifiableObject value, JsonSerializerOptions options)
    {
        IdentifierJson.Write(writer, value.ObjectId, value.TypeId);
    }
}

public class IdentifiableObjectListConverter : JsonConverter<List<IIdentifiableObject>>
{
    private static readonly IdentifiableObjectConverter ItemConverter = new();

    public override List<IIdentifiableObject>? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType == JsonTokenType.Null)
        {
            return null;
        }
        if (reader.TokenType != JsonTokenType.StartArray)
        {
            throw new JsonException("A list of object identifiers is expected.");
        }
        var list = new List<IIdentifiableObject>();
        while (reader.Read() && reader.TokenType != JsonTokenType.EndArray)
        {
            list.Add(ItemConverter.Read(ref reader, typeof(IIdentifiableObject), options)!);
        }
        return list;
    }

    public override void Write(Utf8JsonWriter writer, List<IIdentifiableObject> value, JsonSerializerOptions options)
    {
        writer.WriteStartArray();
        foreach (var item in value)
        {
            // An empty place (a table cell without a value) is written as null, as Read takes it.
            if (item is null)
                writer.WriteNullValue();
            else
                ItemConverter.Write(writer, item, options);
        }
        writer.WriteEndArray();
    }
}

public class OptionalObjectIdentifierConverter : JsonConverter<Optional<IIdentifiableObject>>
{
    private static readonly IdentifiableObjectConverter ItemConverter = new();

    public override Optional<IIdentifiableObject> Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        return new Optional<IIdentifiableObject>(ItemConverter.Read(ref reader, typeof(IIdentifiableObject), options));
    }

    public override void Write(Utf8JsonWriter writer, Optional<IIdentifiableObject> value, JsonSerializerOptions options)
    {
        if (value.HasValue && value.Value is not null)
        {
            ItemConverter.Write(writer, value.Value, options);
        }
        else
        {
            writer.WriteNullValue();
        }
    }
}

/// <summary>
/// Reads an identifier that a client may send as a bare object id; <typeparamref name="TResolver"/> gives
/// its type. Serves IIdentifierRequest and IIdentifiableObject properties.
/// </summary>
public class UnmanagedObjectIdentifierConverter<TResolver> : JsonConverterFactory where TResolver : IObjectTypeResolver, new()
{
    public override bool CanConvert(Type typeToConvert) =>
        typeToConvert == typeof(IIdentifierRequest) || typeToConvert == typeof(IIdentifiableObject);

    public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options) =>
        typeToConvert == typeof(IIdentifierRequest) ? new RequestConverter() : new ObjectConverter();

    private sealed class RequestConverter : JsonConverter<IIdentifierRequest>
    {
        public override IIdentifierRequest? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            var id = IdentifierJson.Read(ref reader, new TResolver().TypeId);
            return id is null ? null : IdentifierRequest.Create(id.Value.ObjectId, id.Value.TypeId);
        }

        public override void Write(Utf8JsonWriter writer, IIdentifierRequest value, JsonSerializerOptions options) =>
            IdentifierJson.Write(writer, value.ObjectId, value.TypeId);
    }

    private sealed class ObjectConverter : JsonConverter<IIdentifiableObject>
    {
        public override IIdentifiableObject? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            var id = IdentifierJson.Read(ref reader, new TResolver().TypeId);
            return id is null ? null : IdentifiableObject.Create(id.Value.ObjectId, id.Value.TypeId);
        }

        public override void Write(Utf8JsonWriter writer, IIdentifiableObject value, JsonSerializerOptions options) =>
            IdentifierJson.Write(writer, value.ObjectId, value.TypeId);
    }
}

/// <summary>A bare id names a concept.</summary>
public class ConceptConverter : IObjectTypeResolver
{
    public IdentifiableObjectType TypeId => IdentifiableObjectType.Concept;
}

/// <summary>A bare id names an object that appoints a concept.</summary>
public class ConceptAppointerConverter : IObjectTypeResolver
{
    public IdentifiableObjectType TypeId => IdentifiableObjectType.InterfaceConceptAppointer;
}

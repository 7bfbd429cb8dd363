/*
 * Reads and writes named attributes: a data source id, a comma-joined list of source object ids
 * and a binary hash. Setters reuse an attribute found by name or add one typed from the runtime
 * value. Getters return a default when the attribute is absent.
 */
using System;
using System.Collections.Generic;

namespace Welletec.Reports.Builder;

public static class AttributeCollectionExtensions
{
    public static string? GetDataSourceId(this AttributeCollection attributes)
    {
        Attribute? attribute = attributes["DataSourceId"];
        // A missing attribute yields an empty string, while a present non-string value yields
        // null.
        return attribute is null ? string.Empty : attribute.Value as string;
    }

    public static void SetDataSourceId(this AttributeCollection attributes, string value)
    {
        Attribute attribute = attributes["DataSourceId"] ?? attributes.Add("DataSourceId", AttributeValueType.String);
        attribute.Value = value;
    }

    internal static IEnumerable<string> GetUsedSourceObjectIds(this AttributeCollection attributes)
    {
        // An absent attribute gives an empty sequence, but an empty stored string splits into one
        // empty id.
        return attributes.Get<string>("UsedSourceObjectIds")?.Split(',') ?? Array.Empty<string>();
    }

    internal static void SetUsedSourceObjectIds(this AttributeCollection attributes, IEnumerable<string> sourceObjectIds)
    {
        attributes.Set("UsedSourceObjectIds", string.Join(",", sourceObjectIds));
    }

    internal static byte[]? GetHash(this AttributeCollection attributes) => attributes.Get<byte[]>("Hash");

    internal static void SetHash(this AttributeCollection attributes, byte[] value)
    {
        attributes.Set("Hash", value);
    }

    internal static T? Get<T>(this AttributeCollection attributes, string attributeName)
    {
        Attribute? attribute = attributes[attributeName];
        // Direct cast, so a stored value of another type throws InvalidCastException.
        return attribute is null ? default : (T)attribute.Value;
    }

    private static void Set<T>(this AttributeCollection attributes, string attributeName, T value)
    {
        AttributeValueType valueType = GetAttributeValueType(value);
        // An existing attribute keeps its original value type; only a newly added one gets the
        // type derived here.
        Attribute attribute = attributes[attributeName] ?? attributes.Add(attributeName, valueType);
        attribute.Value = value;
    }

    private static AttributeValueType GetAttributeValueType<T>(T value)
    {
        // Types not listed, such as long, map to None.
        return value switch
        {
            byte[] => AttributeValueType.Binary,
            float or double => AttributeValueType.Double,
            byte or sbyte or short or ushort or int => AttributeValueType.Int,
            string => AttributeValueType.String,
            bool => AttributeValueType.Flag,
            _ => AttributeValueType.None
        };
    }
}

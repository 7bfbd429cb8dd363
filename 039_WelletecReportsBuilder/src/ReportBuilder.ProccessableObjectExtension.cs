/*
 * Typed read and write helpers for the attributes of a ProcessableObject. Getters return false, 0
 * or an empty string when the object, attribute or value is missing, or when the value has another
 * type. Setters ignore a null object, add the attribute when it is missing, and otherwise replace
 * its value with a new typed value.
 */
using Welletec.ComplexValues;

namespace Welletec.Reports.Builder;

///<summary>
/// Расширения для свойств и атрибутов процессируемого объекта
///</summary>
internal static class ProcessableObjectExtension
{
    ///<summary>
    /// Получить значение атрибута в виде bool
    ///</summary>
    public static bool GetBooleanAttributeValue(this ProcessableObject obj, string attributeName)
    {
        // A value of another type, such as IntegerValue, reads as false rather than being
        // converted.
        return (obj?.Attributes[attributeName]?.Value as BooleanValue)?.Value ?? false;
    }

    ///<summary>
    /// Получить значение атрибута в виде integer
    ///</summary>
    public static int GetIntegerAttributeValue(this ProcessableObject obj, string attributeName)
    {
        // A value of any type other than IntegerValue reads as 0.
        return (obj?.Attributes[attributeName]?.Value as IntegerValue)?.Value ?? 0;
    }

    ///<summary>
    /// Получить значение атрибута в виде строки
    ///</summary>
    public static string GetStringAttributeValue(this ProcessableObject obj, string attributeName)
    {
        // Unlike the other getters, this one accepts any value type and turns it into text with
        // its ToString.
        return obj?.Attributes[attributeName]?.Value?.ToString() ?? string.Empty;
    }

    ///<summary>
    /// Задать значение атрибуту в виде bool
    ///</summary>
    public static void SetBooleanAttributeValue(this ProcessableObject obj, string attributeName, bool attributeValue)
    {
        if (obj is null)
        {
            return;
        }

        // A null from the indexer is treated as a missing attribute, so a new one is added; an
        // existing attribute gets a fresh BooleanValue even if it held another type before.
        var attribute = obj.Attributes[attributeName];
        if (attribute is null)
        {
            attribute = new ProcessableObjectAttribute(attributeName,
                new BooleanValue
                {
                    Value = attributeValue
                });
            obj.Attributes.Add(attribute);
        }
        else
        {
            attribute.Value = new BooleanValue
            {
                Value = attributeValue
            };
        }
    }

    ///<summary>
    /// Задать значение атрибуту в виде integer
    ///</summary>
    public static void SetIntegerAttributeValue(this ProcessableObject obj, string attributeName, int attributeValue)
    {
        if (obj is null)
        {
            return;
        }

        // Same add-or-replace rule as the boolean setter, with an IntegerValue.
        var attribute = obj.Attributes[attributeName];
        if (attribute is null)
        {
            attribute = new ProcessableObjectAttribute(attributeName,
                new IntegerValue
                {
                    Value = attributeValue
                });
            obj.Attributes.Add(attribute);
        }
        else
        {
            attribute.Value = new IntegerValue
            {
                Value = attributeValue
            };
        }
    }

    ///<summary>
    /// Задать значение атрибуту в виде строки
    ///</summary>
    public static void SetStringAttributeValue(this ProcessableObject obj, string attributeName, string attributeValue)
    {
        if (obj is null)
        {
            return;
        }

        // Same add-or-replace rule, with a StringValue; a null string is stored as given.
        var attribute = obj.Attributes[attributeName];
        if (attribute is null)
        {
            attribute = new ProcessableObjectAttribute(attributeName,
                new StringValue
                {
                    Value = attributeValue
                });
            obj.Attributes.Add(attribute);
        }
        else
        {
            attribute.Value = new StringValue
            {
                Value = attributeValue
            };
        }
    }
}

/*
 * Builds the typed attribute object that matches an AttributeValueType, either empty from a name
 * or restored from a saved data model. Both overloads share the same type-to-class mapping, and
 * any other enum value throws ArgumentOutOfRangeException.
 */
using System;

namespace Welletec.Reports
{
    internal static class AttributeFactory
    {
        /// <summary>
        /// Creates an attribute with only a name and owner; its value is left to the attribute
        /// class.
        /// </summary>
        public static Attribute Create(string name, AttributeValueType valueType, StatefulElement owner)
        {
            return valueType switch
            {
                AttributeValueType.None => new NullAttribute(name, owner),
                AttributeValueType.Boolean => new BooleanAttribute(name, owner),
                AttributeValueType.Integer => new IntegerAttribute(name, owner),
                AttributeValueType.Double => new DoubleAttribute(name, owner),
                AttributeValueType.String => new StringAttribute(name, owner),
                AttributeValueType.Binary => new BinaryAttribute(name, owner),
                _ => throw new ArgumentOutOfRangeException(nameof(valueType))
            };
        }

        /// <summary>
        /// Restores an attribute from saved data; data.ValueType alone picks the class, so name and
        /// value come from data.
        /// </summary>
        public static Attribute Create(DataModels.Attribute data, StatefulElement owner)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            return data.ValueType switch
            {
                AttributeValueType.None => new NullAttribute(data, owner),
                AttributeValueType.Boolean => new BooleanAttribute(data, owner),
                AttributeValueType.Integer => new IntegerAttribute(data, owner),
                AttributeValueType.Double => new DoubleAttribute(data, owner),
                AttributeValueType.String => new StringAttribute(data, owner),
                AttributeValueType.Binary => new BinaryAttribute(data, owner),
                _ => throw new ArgumentOutOfRangeException(nameof(data.ValueType))
            };
        }
    }
}

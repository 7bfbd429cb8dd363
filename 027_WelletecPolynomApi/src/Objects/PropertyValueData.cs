/*
 * Typed values for object properties (binary, boolean, colour and date-time) that turn themselves
 * into bytes, compare and test equality through a per-type tools class, plus XML-serialisable
 * metadata listing comparison operations and their options. Each value class hands its
 * PropertyType to the base constructor and reports IsNull; of these, only the binary value can be
 * null. The metadata is written and read as a whole through
 * ComparingConditionDefinitionMetadata.ToXml and FromXml.
 */
using System;
using System.Drawing;
using System.Linq;

using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Api.Interfaces;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.Boolean;
using Welletec.Polynom.Common.Values.Color;
using Welletec.Polynom.Common.Values.DateTime;
using Welletec.Polynom.Common.Values.String;

namespace Welletec.Polynom.Api.Objects
{
    internal class BinaryPropertyValueData : RawPropertyValueData, IBinaryPropertyValueData
    {
        public BinaryPropertyValueData(IPropertyDefinition propertyDefinition, byte[] value)
            : base(propertyDefinition, PropertyType.Binary, value)
        {
        }

        /// <summary>
        /// Null exactly when the stored array is null; an empty array is not null.
        /// </summary>
        public override bool IsNull => Value == null;
    }

    internal class BooleanPropertyValueData : PropertyValueData, IBooleanPropertyValueData
    {
        public BooleanPropertyValueData(IPropertyDefinition propertyDefinition, bool value)
            : base(propertyDefinition, PropertyType.Boolean)
        {
            Value = value;
        }

        public bool Value { get; }

        public override bool IsNull => false;

        public override byte[] ToBytes()
        {
            return BooleanValueTools.GetBytes(this);
        }

        public int CompareTo(IBooleanPropertyValueData other)
        {
            // other is cast to IBooleanValue; a value that does not implement it throws
            // InvalidCastException.
            return BooleanValueTools.Compare(this, (IBooleanValue)other);
        }

        public bool Equals(IBooleanPropertyValueData other)
        {
            return EqualData(this, other);
        }

        internal static bool EqualData(IBooleanPropertyValueData lhsData, IBooleanPropertyValueData rhsData)
        {
            // Either side null gives false, so two nulls are not equal.
            return lhsData != null && rhsData != null && BooleanValueTools.Equal((IBooleanValue)lhsData, (IBooleanValue)rhsData);
        }

        protected override int InnerCompare(IPropertyValueData other)
        {
            return BooleanValueTools.Compare(this, (IBooleanValue)other); 
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IBooleanPropertyValueData);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }
    }

    internal class ColorPropertyValueData : PropertyValueData, IColorPropertyValueData
    {
        public ColorPropertyValueData(IPropertyDefinition propertyDefinition, Color color)
            : base(propertyDefinition, PropertyType.Color)
        {
            Color = color;
        }

        public Color Color { get; }

        public override bool IsNull => false;

        public override byte[] ToBytes()
        {
            return ColorValueTools.GetBytes(this);
        }

        public bool Equals(IColorPropertyValueData other)
        {
            return EqualData(this, other);
        }

        internal static bool EqualData(IColorPropertyValueData lhsData, IColorPropertyValueData rhsData)
        {
            return lhsData != null && rhsData != null && ColorValueTools.Equal((IColorValue)lhsData, (IColorValue)rhsData);
        }

        /// <summary>
        /// Unlike the boolean value, ordering is exposed only through this override.
        /// </summary>
        protected override int InnerCompare(IPropertyValueData other)
        {
            return ColorValueTools.Compare(this, (IColorValue)other); 
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IColorPropertyValueData);
        }

        public override int GetHashCode()
        {
            return Color.GetHashCode();
        }
    }

    [Serializable]
    [System.Xml.Serialization.XmlRoot]
    public class CompareOperationMetadata : ICompareOperationMetadata
    {
        /// <summary>
        /// Starts with an empty options list; the parameterless constructor used by XmlSerializer
        /// leaves the list unset.
        /// </summary>
        public CompareOperationMetadata(int operation, string displayName)
        {
            Operation = operation;
            DisplayName = displayName;
            InnerCompareOptionsMetadata = new System.Collections.Generic.List<CompareOptionMetadata>();
        }

        public CompareOperationMetadata()
        {
        }

        [System.Xml.Serialization.XmlArray]
        public System.Collections.Generic.List<CompareOptionMetadata> InnerCompareOptionsMetadata { get; set; }

        /// <summary>
        /// Back-references are XmlIgnore, so they are not written and stay unset after FromXml.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public IPropertyDefinitionMetadata PropertyDefinitionMetadata { get; set; }

        public int Operation { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public bool IsNullValue
        {
            get
            {
                // True only for the IsNull and IsNotNull operations.
                return Operation == (int)PropertyCompareNullOperation.IsNull ||
                       Operation == (int)PropertyCompareNullOperation.IsNotNull;
            }
        }

        public string DisplayName { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public System.Collections.Generic.IList<ICompareOptionMetadata> CompareOptionsMetadata
        {
            // Builds a new fixed-size array on each read: adding to it throws
            // NotSupportedException, and changing it leaves InnerCompareOptionsMetadata untouched.
            get { return InnerCompareOptionsMetadata.OfType<ICompareOptionMetadata>().ToArray(); }
        }
    }

    [Serializable]
    [System.Xml.Serialization.XmlRoot]
    public class CompareOptionMetadata : ICompareOptionMetadata
    {
        public CompareOptionMetadata(int option, string displayName)
        {
            Option = option;
            DisplayName = displayName;
        }

        public CompareOptionMetadata()
        {
        }

        [System.Xml.Serialization.XmlIgnore]
        public ICompareOperationMetadata CompareOperationMetadata { get; set; }

        public int Option { get; set; }

        public string DisplayName { get; set; }
    }

    [Serializable]
    [System.Xml.Serialization.XmlRoot]
    public class ComparingConditionDefinitionMetadata : IComparingConditionDefinitionMetadata
    {
        [System.Xml.Serialization.XmlArray]
        public System.Collections.Generic.List<CompareOperationMetadata> InnerCompareOperationsMetadata { get; set; } = new System.Collections.Generic.List<CompareOperationMetadata>();

        [System.Xml.Serialization.XmlIgnore]
        public System.Collections.Generic.IList<ICompareOperationMetadata> CompareOperationsMetadata
        {
            get { return InnerCompareOperationsMetadata.OfType<ICompareOperationMetadata>().ToArray(); }
        }


        /// <summary>
        /// StringWriter reports UTF-16, so the XML declaration names utf-16 however the string is
        /// later saved.
        /// </summary>
        public string ToXml()
        {
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(ComparingConditionDefinitionMetadata));
            var stringBuilder = new System.Text.StringBuilder();
            using (var sw = new System.IO.StringWriter(stringBuilder))
            {
                serializer.Serialize(sw, this);
                return stringBuilder.ToString();
            }
        }

        /// <summary>
        /// Inverse of ToXml; malformed XML makes Deserialize throw InvalidOperationException.
        /// </summary>
        public static ComparingConditionDefinitionMetadata FromXml(string xml)
        {
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(ComparingConditionDefinitionMetadata));
            using (System.IO.StringReader sr = new System.IO.StringReader(xml))
            {
                return (ComparingConditionDefinitionMetadata)serializer.Deserialize(sr);
            }
        }
    }


    internal class DateTimePropertyValueData : PropertyValueData, IDateTimePropertyValueData
    {
        private readonly DateTimeValueData _data;

        public DateTimePropertyValueData(IPropertyDefinition propertyDefinition, DateTime value, bool useTime)
            : base(propertyDefinition, PropertyType.DateTime)
        {
            // Keeps whole seconds when useTime is true and only the date otherwise: 14:05:30.750
            // becomes 14:05:30, or midnight with useTime false. Rebuilding through the constructor
            // also drops the input's DateTimeKind, leaving Unspecified.
            _data = new DateTimeValueData
            {
                UseTime = useTime,
                Value = useTime 
                    ? new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second) 
                    : new DateTime(value.Year, value.Month, value.Day)
            };
        }

        internal DateTimeValueData DateTimeValueData => _data;

        public DateTime Value => _data.Value;
        public bool UseTime => _data.UseTime;

        public override bool IsNull => false;

        public override byte[] ToBytes()
        {
            return DateTimeValueTools.GetBytes(this);
        }

        public bool Equals(IDateTimePropertyValueData other)
        {
            return EqualData(this, other);
        }

        protected override int InnerCompare(IPropertyValueData other)
        {
            return DateTimeValueTools.Compare(this, (IDateTimeValue)other); 
        }

        internal static bool EqualData(IDateTimePropertyValueData lhsData, IDateTimePropertyValueData rhsData)
        {
            return lhsData != null && rhsData != null && DateTimeValueTools.Equal((IDateTimeValue)lhsData, (IDateTimeValue)rhsData);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IDateTimePropertyValueData);
        }

        public override int GetHashCode()
        {
            // Hashes the truncated value, so inputs differing only in dropped fractions of a
            // second hash alike.
            return Value.GetHashCode();
        }
    }
}

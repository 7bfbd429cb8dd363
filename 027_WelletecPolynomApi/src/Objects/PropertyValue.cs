/*
 * Abstract base for API property values. Subclasses supply the byte form, the value-data form,
 * equality and ordering. This class adds metadata-backed Type, IsNull and Definition, an Id
 * derived from the content, null-aware Equals and CompareTo wrappers, and static helpers that
 * route serialization through the value's PropertyDefinition. Incoming data reaches the three
 * metadata fields through SetValue after the base class has declined the index.
 */
using System;

using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common.Hashes;
using Welletec.Polynom.Api.DataContract.Objects;

namespace Welletec.Polynom.Api.Objects
{
	internal abstract class PropertyValue : ApiObject, IPropertyValue
	{
        public abstract IPropertyValueData ToValueData();
        public abstract Byte[] ToBytes();
        protected abstract Boolean InnerEquals(IPropertyValueData other);
        protected abstract Int32 InnerCompare(Object other);

        protected PropertyValue(ApiObjectMeta apiObjectMeta, Int32 objectId)
			:base(apiObjectMeta, objectId)
		{}

        private PropertyType _type;
        public PropertyType Type
        {
            get
            {
                return RequestData(Meta.PropertyValue.Type, ref _type);
            }
        }
        private Boolean _isNull;
        public virtual Boolean IsNull
        {
            get
            {
                return RequestData(Meta.PropertyValue.IsNull, ref _isNull);
            }
        }

        /// <summary>
        /// Two values whose ToBytes output is identical get the same Guid, because the MD5 digest
        /// of those bytes is converted directly. The Id is recomputed on every read.
        /// </summary>
        public Guid Id
        {
            // Id значения свойства(не данных). Это позволяет сравнивать например значения свойств у разных объектов.
            get
            {
                return FastMd5.CalculateToGuid(this.ToBytes());
            }
        }
        private IPropertyDefinition _definition;
        public IPropertyDefinition Definition
        {
            get
            {
                return RequestData(Meta.PropertyValue.Definition, ref _definition);
            }
        }

        /// <summary>
        /// Subclasses can widen this check by overriding InnerSameAs. By default it is Equals, so a
        /// null argument yields false.
        /// </summary>
        public Boolean SameAs(IPropertyValueData other)
        {
            return InnerSameAs(other);
        }

        /// <summary>
        /// Each field is matched in turn against its metadata entry and cast to its declared type.
        /// A value of another type at a matching index therefore throws InvalidCastException.
        /// </summary>
        protected override Boolean SetValue(Byte index, Object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            if (Meta.PropertyValue.Type.Match(index))
            {
                this._type = (PropertyType)value;
                return true;
            }
            if (Meta.PropertyValue.IsNull.Match(index))
            {
                this._isNull = (Boolean)value;
                return true;
            }
            if (Meta.PropertyValue.Definition.Match(index))
            {
                this._definition = (IPropertyDefinition)value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Null is rejected here, so InnerEquals implementations never receive a null argument
        /// through this path.
        /// </summary>
        public Boolean Equals(IPropertyValueData other)
        {
            return other != null && this.InnerEquals(other);
        }

        public Boolean Equals(IPropertyValue other)
        {
            return other != null && this.InnerEquals(other);
        }

        public Int32 CompareTo(IPropertyValueData other)
        {
            return this.InnerCompare(other);
        }

        /// <summary>
        /// Anything that is not an IPropertyValueData, null included, yields 1, placing this value
        /// after it. CompareTo(IPropertyValueData), by contrast, passes its argument straight to
        /// InnerCompare.
        /// </summary>
        public Int32 CompareTo(Object obj)
        {
            if (!(obj is IPropertyValueData other))
            {
                return 1;
            }
            return InnerCompare(other);
        }

        protected virtual Boolean InnerSameAs(IPropertyValueData other)
        {
            return Equals(other);
        }

        /// <summary>
        /// Live IPropertyValue instances are first reduced to their value data. The definition then
        /// produces the contract object, and it must be a PropertyDefinition or the cast throws. A
        /// null input gives null.
        /// </summary>
        public static ApiPropValueData GetApiPropValueDataSerialize(IPropertyValueData propertyValueData)
        {
            if (propertyValueData != null)
            {
                if (propertyValueData is IPropertyValue propertyValue)
                {
                    // pPropertyValueData хранит только IPropertyValueData поэтому для получения дополнительной информации приходитсяделать каст
                    propertyValueData = propertyValue.ToValueData();
                }

                return ((PropertyDefinition)propertyValueData.Definition).ToApiPropValueDataSerialize(propertyValueData);
            }
            
            return null;
        }

        /// <summary>
        /// Deserialization is delegated entirely to the definition, which must be a concrete
        /// PropertyDefinition for the cast to succeed.
        /// </summary>
        public static IPropertyValueData GetApiPropValueDataDeserialize(ApiPropValueData propertyValueData, IPropertyDefinition propertyDefinition)
        {
            return ((PropertyDefinition)propertyDefinition).ToApiPropValueDataDeserialize(propertyValueData);
        }
    }
}

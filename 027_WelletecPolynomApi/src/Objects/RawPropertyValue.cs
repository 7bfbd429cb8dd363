/*
 * Holds a raw byte-valued property of an API object. Incoming values are routed by metadata index
 * into four fields, and the public getters read those fields through RequestData. Equality and
 * ordering are delegated to RawPropertyValueData and RawValueTools, so this type supplies the
 * size, the empty and null flags, and the bytes they inspect.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common.Values.Raw;
using System;

namespace Welletec.Polynom.Api.Objects
{
    internal abstract class RawPropertyValue : PropertyValue, IRawPropertyValue, IRawPropertyValueData, IRawValue, IEquatable<RawPropertyValue>, IDisposable
    {
        #region members

        private int _size;
        private bool _isEmpty;
        private bool _isNull;
        private byte[] _value;

        #endregion

        #region ctor

        protected RawPropertyValue(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        { }

        #endregion

        /// <summary>
        /// The base class gets first chance at the index, then each raw-value index is tried in
        /// turn. Returns false when nothing matches, so a subclass can still handle the index. The
        /// casts are direct, so a value of another type throws, and so does null for Size or either
        /// flag, because null cannot be unboxed.
        /// </summary>
        protected override bool SetValue(byte index,  object value)
        {
            if (base.SetValue(index,  value))
                return true;

            if (Meta.RawPropertyValue.Size.Match(index)) 
	        { 
				_size = (int)value; 
				return true;
	        } 

            if (Meta.RawPropertyValue.IsEmpty.Match(index)) 
	        { 
				_isEmpty = (bool)value; 
				return true;
	        } 

            if (Meta.RawPropertyValue.IsNull.Match(index)) 
	        { 
				_isNull = (bool)value; 
				return true;
	        } 

            if (Meta.RawPropertyValue.Value.Match(index)) 
	        { 
				_value = (byte[])value; 
				return true;
	        } 

            return false;
        }

        #region public	

        #region IRawPropertyValue implementation

        public int Size
        {
            get { return RequestData(Meta.RawPropertyValue.Size, ref _size); }
        }

        public bool IsEmpty
        {
            get { return RequestData(Meta.RawPropertyValue.IsEmpty, ref _isEmpty); }
        }

        public override bool IsNull
        {
            get { return RequestData(Meta.RawPropertyValue.IsNull, ref _isNull); }
        }

        public Byte[] Value
        {
            get { return RequestData(Meta.RawPropertyValue.Value, ref _value); }
        }

        #endregion

        #region additional

        public bool Equals(RawPropertyValue other)
        {
            return other != null && RawPropertyValueData.EqualData(this, other);
        }

        /// <summary>
        /// Dispose only drops the reference to the byte array; the size and the flags keep their
        /// last values.
        /// </summary>
        public void Dispose()
        {
            _value = null;
        }

        public override byte[] ToBytes()
        {
            return RawValueTools.GetBytes(this);
        }

        #endregion

        #region overridden IAbstractValue implementation

        /// <summary>
        /// other is cast rather than tested, so a non-raw value throws InvalidCastException.
        /// InnerEquals uses as instead, so a non-raw value reaches EqualData as null.
        /// </summary>
        protected override int InnerCompare(object other)
        {
            return RawValueTools.Compare(this, (IRawValue)other);
        }

        protected override bool InnerEquals(IPropertyValueData other)
        {
            return RawPropertyValueData.EqualData(this, other as IRawPropertyValueData);
        }
        #endregion
        #endregion
    }
}

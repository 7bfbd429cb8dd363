/*
 * GuidPropertyValue holds a Guid property value: Value is read through RequestData, and SetValue
 * stores an incoming Guid when the base class does not claim the index. Equality goes through
 * GuidPropertyValueData.EqualData, while comparison and byte conversion go through GuidValueTools.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common.Values.Guid;
using System;
using System.ComponentModel;
using Welletec.Polynom.Common.Values;


namespace Welletec.Polynom.Api.Objects
{

    internal class GuidPropertyValue : PropertyValue, IGuidPropertyValue, IPropertyValue, IApiObject, IApiEntity, INotifyPropertyChanged, IPropertyValueData, IEquatable<IPropertyValueData>, IComparable<IPropertyValueData>, IComparable, IAbstractValue, IEquatable<IPropertyValue>, IGuidPropertyValueData, IGuidValue, IEquatable<GuidPropertyValue>
    {

        private Guid _value;

        public GuidPropertyValue(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        public Guid Value => RequestData(Meta.GuidPropertyValue.Value, ref _value);

        /// <summary>
        /// Reads the _value field directly instead of Value, so it bypasses RequestData and returns
        /// the cached Guid.
        /// </summary>
        public override IPropertyValueData ToValueData() => new GuidPropertyValueData(Definition, _value);

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            if (Meta.GuidPropertyValue.Value.Match(index))
            {
                _value = (Guid)value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// A null other gives false without calling EqualData.
        /// </summary>
        public bool Equals(GuidPropertyValue other) => other is not null && GuidPropertyValueData.EqualData(this, other);  

        public override byte[] ToBytes() => GuidValueTools.GetBytes(this);

        /// <summary>
        /// The as-cast passes null to EqualData when other is not Guid data.
        /// </summary>
        protected override bool InnerEquals(IPropertyValueData other) => GuidPropertyValueData.EqualData(this, other as IGuidPropertyValueData);
        /// <summary>
        /// A non-null other that is not an IGuidValue makes the cast throw.
        /// </summary>
        protected override int InnerCompare(object other) => GuidValueTools.Compare(this, (IGuidValue)other);
    }

}

using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.Raw;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.BinaryProperties
{
    /// <summary>
    /// Binary property value; the bytes, their size and signature are kept in the data object.
    /// </summary>
    public class BinaryPropertyValue : PropertyValue, IBinaryPropertyValue
    {
        public BinaryPropertyValue(IBinaryPropertyValueData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, registry, subscriptionsManager)
        {
        }

        public new IBinaryPropertyValueData Data => (IBinaryPropertyValueData)base.Data;

        public int Size { get { return Data.Size; } set { Data.Size = value; } }

        public byte[] Value { get { return Data.Value; } set { Data.Value = value; } }

        private Guid Signature => Data.Signature;

        public override PropertyDefinitionType GetPropertyValueType() => PropertyDefinitionType.Binary;

        public override PropertyValueProxy ToProxy()
            => new BinaryPropertyValueProxy(Value, Registry.CommonModelRegistry, new ValueHash(Hash, Signature));

        public override bool Suited(int operation, int options, IPropertyValueCommon pattern)
            => BinaryPropertyValueProxy.Suited(this, operation, options, pattern);

        public override int CompareTo(IPropertyValueCommon otherValue) => BinaryPropertyValueProxy.CompareTo(this, otherValue);

        /// <summary>
        /// Equality compares Hash and Signature only, as for the other raw values.
        /// </summary>
        public override bool Equal(IPropertyValueCommon otherValue)
            => otherValue is IRawValue && Hash == otherValue.Hash && Signature == otherValue.GetSignature();

        public override byte[] ToBytes() => RawValueTools.GetBytes(this);

        public override Guid GetSignature() => Signature;

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);

            switch (memberName)
            {
                case "Signature":
                case "Size":
                case "Value":
                    OnPropertyChanged(memberName);
                    break;
            }
        }
    }
}

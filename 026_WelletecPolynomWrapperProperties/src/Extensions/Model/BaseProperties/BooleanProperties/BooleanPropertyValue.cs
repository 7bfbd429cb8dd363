using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values.Boolean;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.BooleanProperties
{
    /// <summary>
    /// Boolean property value; Value reads and writes pass straight through to the data object.
    /// </summary>
    public class BooleanPropertyValue : PropertyValue, IBooleanPropertyValue
    {
        public BooleanPropertyValue(IBooleanPropertyValueData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, registry, subscriptionsManager)
        {
        }

        public new IBooleanPropertyValueData Data => (IBooleanPropertyValueData)base.Data;

        public bool Value
        {
            get { return Data.Value; }
            set { Data.Value = value; }
        }

        public override PropertyDefinitionType GetPropertyValueType() => PropertyDefinitionType.Boolean;

        public override PropertyValueProxy ToProxy() => new BooleanPropertyValueProxy(Value, Registry.CommonModelRegistry);

        public override bool Suited(int operation, int options, IPropertyValueCommon pattern)
            => BooleanPropertyValueProxy.Suited(this, operation, options, pattern);

        public override int CompareTo(IPropertyValueCommon otherValue) => BooleanPropertyValueProxy.CompareTo(this, otherValue);

        public override bool Equal(IPropertyValueCommon otherValue)
            => otherValue is IBooleanValue other && Hash == otherValue.Hash && BooleanValueTools.Equal(this, other);

        public override byte[] ToBytes() => BooleanValueTools.GetBytes(this);

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);

            if (memberName == "Value")
                OnPropertyChanged("Value");
        }
    }
}

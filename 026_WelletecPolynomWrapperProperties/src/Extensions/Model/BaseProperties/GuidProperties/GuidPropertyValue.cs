/*
 * Wraps stored Guid property data and passes reads and writes of Value straight through to the
 * data object. Proxy creation, matching and comparison go through GuidPropertyValueProxy, and
 * equality and byte output through GuidValueTools. A change to the data's Value member is
 * re-raised as a Value property-changed notice.
 */
using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.GuidProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.Guid;


namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.GuidProperties
{
	public class GuidPropertyValue : PropertyValue, IGuidPropertyValue
	{
		public GuidPropertyValue(IGuidPropertyValueData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
			: base(data, registry, subscriptionsManager)
		{
		}

		public IGuidPropertyValueData Data => (IGuidPropertyValueData)base.Data;

		public Guid Value
		{
			get { return Data.Value; }
			set { Data.Value = value; }
		}

		/// <summary>
		/// Writes Guid.Empty into the data through the Value setter.
		/// </summary>
		public void CompleteCreate()
		{
			Value = Guid.Empty;
		}

		public override PropertyDefinitionType GetPropertyValueType()
		{
			return PropertyDefinitionType.Guid;
		}

		/// <summary>
		/// The proxy receives a copy of the Guid, because Guid is a value type.
		/// </summary>
		public override PropertyValueProxy ToProxy()
		{
			return new GuidPropertyValueProxy(Value, Registry.CommonModelRegistry);
		}

		public override bool Suited(int operation, int options, IPropertyValueCommon pattern)
		{
			return GuidPropertyValueProxy.Suited(this, operation, options, pattern);
		}

		public override int CompareTo(IPropertyValueCommon otherValue)
		{
			return GuidPropertyValueProxy.CompareTo(this, otherValue);
		}

		/// <summary>
		/// A value that is not an IGuidValue gives false. Otherwise the hashes must match before
		/// GuidValueTools.Equal compares the values.
		/// </summary>
		public override bool Equal(IPropertyValueCommon otherValue)
		{
			var other = otherValue as IGuidValue;
			return other != null && Hash == otherValue.Hash && GuidValueTools.Equal(this, other);
		}

		public override byte[] ToBytes()
		{
			return GuidValueTools.GetBytes(this);
		}

		protected override void ProcessMemberChangedEvent(string memberName)
		{
			base.ProcessMemberChangedEvent(memberName);

			// Only Value is forwarded here; other member names reach only the base handler.
			switch (memberName)
			{
				case "Value":
					OnPropertyChanged("Value");
					break;
			}
		}
	}
}

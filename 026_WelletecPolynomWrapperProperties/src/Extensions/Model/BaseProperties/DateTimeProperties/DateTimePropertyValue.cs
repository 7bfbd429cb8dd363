/*
 * Wraps stored date-time property data and exposes its Value and its UseTime flag, with reads and
 * writes passed straight to the data object. Proxy creation carries both fields into a
 * DateTimePropertyValueProxy. Matching and comparison go through DateTimePropertyValueProxy, and
 * equality and byte output through DateTimeValueTools. Member-change events for UseTime and Value
 * are re-raised as property-changed notices under the same names.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values.DateTime;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.DateTimeProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;


namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.DateTimeProperties
{
	public class DateTimePropertyValue : PropertyValue, IDateTimePropertyValue
	{
		public DateTimePropertyValue(IDateTimePropertyValueData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
			: base(data, registry, subscriptionsManager)
		{
		}

		public IDateTimePropertyValueData Data
		{
			get { return (IDateTimePropertyValueData)base.Data; }
		}

		public bool UseTime
		{
			get { return Data.UseTime; }
			set { Data.UseTime = value; }
		}

		public System.DateTime Value
		{
			get { return Data.Value; }
			set { Data.Value = value; }
		}

		public override PropertyDefinitionType GetPropertyValueType()
		{
			return PropertyDefinitionType.DateTime;
		}

		/// <summary>
		/// The proxy gets copies of Value and UseTime taken at call time, since both are value
		/// types.
		/// </summary>
		public override PropertyValueProxy ToProxy()
		{
			return new DateTimePropertyValueProxy(Value, UseTime, Registry.CommonModelRegistry);
		}

		public override bool Suited(int operation, int options, IPropertyValueCommon pattern)
		{
			return DateTimePropertyValueProxy.Suited(this, operation, options, pattern);
		}

		public override int CompareTo(IPropertyValueCommon otherValue)
		{
			return DateTimePropertyValueProxy.CompareTo(this, otherValue);
		}

		/// <summary>
		/// A value that is not an IDateTimeValue gives false. Otherwise the Hash check runs first
		/// and can reject a mismatch before DateTimeValueTools.Equal is called.
		/// </summary>
		public override bool Equal(IPropertyValueCommon otherValue)
		{
			var other = otherValue as IDateTimeValue;
			return other != null && Hash == otherValue.Hash && DateTimeValueTools.Equal(this, other);
		}

		public override byte[] ToBytes()
		{
			return DateTimeValueTools.GetBytes(this);
		}

		protected override void ProcessMemberChangedEvent(string memberName)
		{
			base.ProcessMemberChangedEvent(memberName);

			// Only UseTime and Value are forwarded here; any other member name reaches only the
			// base handler.
			switch (memberName)
			{
				case "UseTime":
					OnPropertyChanged("UseTime");
					break;

				case "Value":
					OnPropertyChanged("Value");
					break;
			}
		}
	}
}

/*
 * Exposes a rich-text property value whose RTF text, plain text and signature are all read from
 * and written to the wrapped IRtfPropertyValueData, so the object itself holds no separate copy.
 * Matching and ordering are handed to static helpers on RtfPropertyValueProxy, while equality is
 * decided locally from the hash and signature. When a data member changes,
 * ProcessMemberChangedEvent raises notifications for both the stored member and the public facade
 * that reads it.
 */
using System;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties
{
	public class RtfPropertyValue : PropertyValue, IRtfPropertyValue
	{
		public RtfPropertyValue(IRtfPropertyValueData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, registry, subscriptionsManager)
		{
		}

		#region member_data
		/// <summary>
		/// Signature and TextValue stay private; outside code reaches them only through
		/// GetSignature, PlainText and ToProxy.
		/// </summary>
		private Guid Signature
		{
			get
			{
				return Data.Signature;
			}
			set
			{
				Data.Signature = value;
			}
		}
		private string TextValue
		{
			get
			{
				return Data.TextValue;
			}
			set
			{
				Data.TextValue = value;
			}
		}
		#endregion

		/// <summary>
		/// The cast holds because the constructor only accepts IRtfPropertyValueData.
		/// </summary>
		public new IRtfPropertyValueData Data
		{
			get
			{
				return (IRtfPropertyValueData)base.Data;
			}
		}

		public string RtfValue
		{
			get
			{
				return Data.RtfValue;
			}
			set
			{
				Data.RtfValue = value;
			}
		}

		//----------IPropertyValueCommon----------
		public override PropertyDefinitionType GetPropertyValueType()
		{
			return PropertyDefinitionType.Rtf;
		}

		public override PropertyValueProxy ToProxy()
		{
			return new RtfPropertyValueProxy(RtfValue, Registry.CommonModelRegistry, TextValue, new Polynom.Common.Values.ValueHash(Hash, Signature));
		}

		public override bool Suited(int operation, int options, IPropertyValueCommon pattern)
		{
			return RtfPropertyValueProxy.Suited(this, operation, options, pattern, Registry.CommonModelRegistry);
		}

		public override int CompareTo(IPropertyValueCommon otherValue)
		{
			return RtfPropertyValueProxy.CompareTo(this, otherValue);
		}

		public override bool Equal(IPropertyValueCommon otherValue)
		{
			// Only the hash and signature are compared, not the RTF or plain text, and any value
			// that is not an IRtfValue is never equal.
			return otherValue is IRtfValue && Hash == otherValue.Hash && Signature == otherValue.GetSignature();
		}

		//----------IRtfValue----------
		public string Value
		{
			get
			{
				return RtfValue;
			}
			set
			{
				// Input is passed through ToRtf first, so RtfValue never receives the raw string.
				RtfValue = value.ToRtf();
			}
		}

		public string PlainText
		{
			get
			{
				return TextValue;
			}
			set
			{
				// The value is stored in its ToPlainText form.
				TextValue = value.ToPlainText();
			}
		}

		//----------IPropertyValue----------
		public override byte[] ToBytes()
		{
			return RtfValueTools.GetBytes(this);
		}

		//----------IRowModelObject----------
		public override Guid GetSignature()
		{
			return Signature;
		}

		protected override void ProcessMemberChangedEvent(string memberName)
		{
			base.ProcessMemberChangedEvent(memberName);

			// Value and PlainText read RtfValue and TextValue, so a change to either stored member
			// also announces its facade.
			switch (memberName)
			{
				case nameof(RtfValue):
					OnPropertyChanged(nameof(RtfValue));
					OnPropertyChanged(nameof(Value));
					break;
				case nameof(Signature):
					OnPropertyChanged(nameof(Signature));
					break;
				case nameof(TextValue):
					OnPropertyChanged(nameof(TextValue));
					OnPropertyChanged(nameof(PlainText));
					break;
				default:
					break;
			}
		}
	}
}

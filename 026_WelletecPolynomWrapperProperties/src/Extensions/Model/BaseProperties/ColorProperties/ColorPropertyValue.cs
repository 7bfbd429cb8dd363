/*
 * Exposes a stored color property value as a System.Drawing Color, while the data object keeps it
 * as a single ARGB integer. Reads and writes go through the private Value property to the data.
 * Proxy creation, matching and comparison go through ColorPropertyValueProxy, and equality and
 * byte output through ColorValueTools. A change reported for the data's Value member is re-raised
 * as change notices for both Value and Color, because Color is derived from it.
 */
using System.Drawing;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values.Color;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.ColorProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;


namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.ColorProperties
{
	public class ColorPropertyValue : PropertyValue, IColorPropertyValue
	{
		public ColorPropertyValue(IColorPropertyValueData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
			: base(data, registry, subscriptionsManager)
		{
		}

		/// <summary>
		/// Packed ARGB integer; for example, opaque red is 0xFFFF0000, which is stored as the int
		/// -65536.
		/// </summary>
		private int Value
		{
			get { return Data.Value; }
			set { Data.Value = value; }
		}

		public IColorPropertyValueData Data
		{
			get { return (IColorPropertyValueData)base.Data; }
		}

		public override PropertyDefinitionType GetPropertyValueType()
		{
			return PropertyDefinitionType.Color;
		}

		public override PropertyValueProxy ToProxy()
		{
			return new ColorPropertyValueProxy(Color.FromArgb(Value), Registry.CommonModelRegistry);
		}

		public override bool Suited(int operation, int options, IPropertyValueCommon pattern)
		{
			return ColorPropertyValueProxy.Suited(this, operation, options, pattern);
		}

		public override int CompareTo(IPropertyValueCommon otherValue)
		{
			return ColorPropertyValueProxy.CompareTo(this, otherValue);
		}

		/// <summary>
		/// Returns false, rather than throwing, when the other value is not an IColorValue.
		/// </summary>
		public override bool Equal(IPropertyValueCommon otherValue)
		{
			var other = otherValue as IColorValue;
			return other != null && ColorValueTools.Equal(this, other);
		}

		/// <summary>
		/// The getter rebuilds the Color from the integer on each read, so a value read back keeps
		/// its ARGB channels but not a known color name.
		/// </summary>
		public Color Color
		{
			get
			{
				return Color.FromArgb(Value);
			}
			set
			{
				Value = value.ToArgb();
			}
		}

		public override byte[] ToBytes()
		{
			return ColorValueTools.GetBytes(this);
		}

		protected override void ProcessMemberChangedEvent(string memberName)
		{
			base.ProcessMemberChangedEvent(memberName);
			
			if (memberName == "Value")
			{
				OnPropertyChanged("Value");
				OnPropertyChanged("Color");
			}
		}
	}
}

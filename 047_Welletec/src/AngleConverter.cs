using System.ComponentModel;
using System.Globalization;

namespace Welletec
{
	/// <summary>
	/// Преобразует <see cref="Angle"/> в формы отображения с учетом типов <see cref="String"/>, <see cref="Double"/>,
	/// <see cref="Single"/>, <see cref="ShortAngle"/> (пара к <see cref="ShortAngleConverter"/>).
	/// </summary>
	public class AngleConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || sourceType == typeof(double) || sourceType == typeof(float)
				|| sourceType == typeof(ShortAngle) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			switch (value)
			{
				case string str: return Angle.Parse(str, culture);
				case double d: return new Angle(d);
				case float f: return new Angle(Convert.ToDouble(f));
				case ShortAngle shortAngle: return new Angle(shortAngle.Value);
			}

			return base.ConvertFrom(context, culture, value);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || destinationType == typeof(double) || destinationType == typeof(float)
				|| destinationType == typeof(ShortAngle) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			var angle = (Angle)value;

			if (destinationType == typeof(string))
				return angle == null ? null : angle.ToString("D", culture);

			if (destinationType == typeof(double))
				return angle == null ? 0d : angle.Value;

			if (destinationType == typeof(float))
				return angle == null ? 0f : Convert.ToSingle(angle.Value);

			if (destinationType == typeof(ShortAngle))
				return angle == null ? null : new ShortAngle(angle.Value);

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}

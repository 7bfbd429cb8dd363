using System;
using System.ComponentModel;

using Welletec.Extensions;

namespace Welletec
{
	/// <summary>
	///     Преобразует <see cref="ShortAngle" />
	///     в формы отображения
	///     с учетом типов <see cref="String" />, <see cref="Double" />, <see cref="Single" />, <see cref="Angle" />.
	/// </summary>
	public class ShortAngleConverter : TypeConverter
	{
		/// <summary>
		///     Возвращает, можно ли выполнить преобразование из определенного типа в <see cref="ShortAngle" />,
		///     используя заданный контекст.
		/// </summary>
		/// <param name="context">
		///     Интерфейс <see cref="ITypeDescriptorContext" />,
		///     который обеспечивает форматирование контекста.
		/// </param>
		/// <param name="sourceType">Тип, который нужно преобразовать в <see cref="ShortAngle" />.</param>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// A string, double, float or Angle can be converted to this type; anything else is
			// passed to the base converter.
			if ((sourceType == typeof(string))
				|| (sourceType == typeof(double))
				|| (sourceType == typeof(float))
				|| (sourceType == typeof(Angle)))
				return true;

			return base.CanConvertFrom(context, sourceType);
		}

		/// <summary>
		///     Преобразует переданное значение в <see cref="ShortAngle" />.
		/// </summary>
		/// <param name="context">
		///     Интерфейс <see cref="ITypeDescriptorContext" />,
		///     который обеспечивает форматирование контекста.
		/// </param>
		/// <param name="culture">
		///     <see cref="System.Globalization.CultureInfo" />,который предоставляет информацию о
		///     формате, зависящую от культурной среды, о <paramref name="value" />.
		/// </param>
		/// <param name="value">Значение, которое нужно преобразовать в тип <see cref="ShortAngle" />.</param>
		/// <returns>
		///     <see cref="ShortAngle" />, содержащий значение <paramref name="value" />, если преобразование выполнено.
		/// </returns>
		/// <exception cref="FormatException">
		///     Передан неверный формат значения.
		/// </exception>
		/// <exception cref="NotSupportedException">
		///     Преобразование <paramref name="value" /> в <see cref="ShortAngle" />.невозможно.
		/// </exception>
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
			object value)
		{
			// попытка преобразования из строки
			var str = value as string;
			// A string is parsed with the culture that was passed in; the Parse errors are passed
			// on to the caller.
			if (str != null)
				return ShortAngle.Parse(str, culture);

			if (value is double)
			{
				var d = (double) value;
				return new ShortAngle(d);
			}

			if (value is float)
			{
				var s = (float) value;
				return new ShortAngle(Convert.ToDouble(s));
			}

			var degrees = value as Angle;
			if (degrees != null)
				return new ShortAngle(degrees.Value);

			return base.ConvertFrom(context, culture, value);
		}

		/// <summary>
		///     Возвращает, можно ли выполнить преобразование <see cref="ShortAngle" /> в заданный тип,
		///     используя заданный контекст.
		/// </summary>
		/// <param name="context">
		///     Интерфейс <see cref="ITypeDescriptorContext" />,
		///     который обеспечивает форматирование контекста.
		/// </param>
		/// <param name="destinationType">
		///     Тип, в котором требуется представить <see cref="ShortAngle" />.
		/// </param>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// The same four target types are accepted as on the way in.
			if ((destinationType == typeof(string))
				|| (destinationType == typeof(double))
				|| (destinationType == typeof(float))
				|| (destinationType == typeof(Angle)))
				return true;

			return base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		///     Преобразует <see cref="ShortAngle" /> в заданный тип.
		/// </summary>
		/// <param name="context">
		///     Интерфейс <see cref="ITypeDescriptorContext" />,
		///     который обеспечивает форматирование контекста.
		/// </param>
		/// <param name="culture">
		///     <see cref="System.Globalization.CultureInfo" />,который предоставляет информацию о
		///     формате, зависящую от культурной среды, о <paramref name="value" />.
		/// </param>
		/// <param name="value">
		///     <see cref="ShortAngle" />,который необходимо преобразовать.
		/// </param>
		/// <param name="destinationType">
		///     Тип, в котором требуется представить <paramref name="value" />.
		/// </param>
		/// <returns>
		///     <paramref name="value" />, представленный аргументом <paramref name="destinationType" />;
		///     в противном случае -
		///     значение <see langword="null" />.
		/// </returns>
		/// <exception cref="NotSupportedException">
		///     <see cref="ShortAngle" /> преобразовать в <paramref name="destinationType" /> невозможно.
		/// </exception>
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
			object value, Type destinationType)
		{
			// A direct cast is used, so a value that is not a ShortAngle throws an
			// InvalidCastException before the target type is checked.
			var angle = (ShortAngle) value;

			// попытка преобразования в строку
			if (destinationType == typeof(string))
				return ((angle == null)) ? null : angle.ToString("D", culture);

			if (destinationType == typeof(double))
				return ((angle == null)) ? 0d : angle.Value;

			if (destinationType == typeof(float))
				return ((angle == null)) ? 0f : Convert.ToSingle(angle.Value);

			if (destinationType == typeof(Angle))
				return (angle == null) ? null : new Angle(angle.Value);

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}

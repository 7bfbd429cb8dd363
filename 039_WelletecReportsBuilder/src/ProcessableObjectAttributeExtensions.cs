using System;

using Welletec.ComplexValues;

namespace Welletec.Reports.Builder
{
	/// <summary>
	/// Представляет методы расширения для свойств обрабатываемых объектов.
	/// </summary>
	public static class ProcessableObjectAttributeExtensions
	{
		/// <summary>
		/// Возвращает значение атрибута с заданным значением по умолчанию, если атрибут не имеет значения или его не существует.
		/// </summary>
		/// <typeparam name="TResult">Тип возвращаемого значения</typeparam>
		/// <param name="attribute">Значение атрибута, которое будет помещено.</param>
		/// <param name="defaultValue">Предоставляет значения по умолчанию атрибута.</param>
		/// <returns>Возвращаемое значение атрибута.</returns>
		public static TResult GetValueOrDefault<TResult>(this ProcessableObjectAttribute attribute, TResult defaultValue)
		{
			if (attribute is null)
			{
				return defaultValue;
			}

			if (attribute.Value is null)
			{
				return defaultValue;
			}

			var value = attribute.Value.GetComplexValueNominal();
			if (value is null)
			{
				return defaultValue;
			}

			// The match must be exact, so an int nominal asked for as long, or a value of a
			// derived type, gives the default instead of being converted.
			if (typeof(TResult) != value.GetType())
			{
				return defaultValue;
			}

			return (TResult)attribute.Value.GetComplexValueNominal();
		}

		/// <summary>
		/// Устанавливает значение атрибута и возвращает false, если не удалось установить значение атрибута.
		/// </summary>
		/// <param name="attribute">Значение атрибута, которое будет помещено.</param>
		/// <param name="value">Значение атрибута, которое будет установлено.</param>
		/// <returns>true, если успешно задать значение для атрибута; в противном случае — false.</returns>
		public static bool TrySetValue(this ProcessableObjectAttribute attribute, object value)
		{
			if (attribute is null)
			{
				return false;
			}

			try
			{
				if (value is ComplexValue complexValue)
				{
					// toType is the type of the incoming value and fromType is the type of the
					// attribute's current value. A value of the same type replaces the attribute's
					// value as it is.
					var toType = ComplexValueConverter.ToComplexValueType(complexValue);
					var fromType = ComplexValueConverter.ToComplexValueType(attribute.Value);
					if (toType == fromType)
					{
						attribute.Value = complexValue;
						return true;
					}

					if (ComplexValueConverter.CanConvert(complexValue, fromType))
					{
						// A value of another type is converted to the attribute's current type, so
						// the attribute keeps its type.
						attribute.Value = ComplexValueConverter.Convert(complexValue, fromType);
						return true;
					}
					else
					{
						// When no conversion exists, the attribute is reset to an empty value of
						// its own type before false is returned, so its previous value is lost.
						attribute.Value = ComplexValueFactory.CreateByType(fromType);
						return false;
					}
				}

				// A plain value is written into the existing complex value. Any exception,
				// including NotSupportedException, makes the method return false.
				attribute.Value.SetComplexValueNominal(value);

				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}

using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Welletec.Measurements.DataModels;

namespace Welletec.Measurements
{
	/// <summary>
	/// Представляет единицу измерения.
	/// </summary>
	public sealed class Unit : IEntity
	{
		/// <summary>
		/// Создаёт новый экземпляр <see cref="Unit"/> и инициализирует его свойства переданными значениями.
		/// </summary>
		/// <param name="data">Данные для инициализации свойств экземпляра.</param>
		/// <param name="owner">Объект, содержащий текущую природу, либо пустая ссылка.</param>
		internal Unit(UnitDto data, Nature owner)
		{
			Nature = owner;
			Id = data.Id;
			Name = data.Name;
			Description = data.Description;
			Designation = data.Designation;
			IsBasic = data.IsBasic;
			FromBasicFactor = data.FromBasicFactor;
			FromBasicFormula = data.FromBasicFormula;
			ToBasicFormula = data.ToBasicFormula;
			Attributes = new AttributeCollection(data.Attributes, this);
		}

		/// <summary>
		/// Идентификатор единицы измерения.
		/// </summary>
		public string Id { get; }

		/// <summary>
		/// Имя единицы измерения.
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// Описание единицы измерения.
		/// </summary>
		public string Description { get; }

		/// <summary>
		/// Коллекция атрибутов единицы измерения.
		/// </summary>
		public AttributeCollection Attributes { get; }

		/// <summary>
		/// Условное обозначение единицы измерения.
		/// </summary>
		public string Designation { get; }

		/// <summary>
		/// Природа величины единицы измерения.
		/// </summary>
		public Nature Nature { get; }

		/// <summary>
		/// Значение, определяющее, является ли данная единица измерения базовой.
		/// </summary>
		public bool IsBasic { get; }

		/// <summary>
		/// Коэффициент пересчёта из базовых единиц измерения.
		/// </summary>
		public double FromBasicFactor { get; }

		/// <summary>
		/// Формула пересчёта из базовых единиц измерения.
		/// </summary>
		public string FromBasicFormula { get; }

		/// <summary>
		/// Формула пересчёта в базовые единицы измерения.
		/// </summary>
		public string ToBasicFormula { get; }

		/// <summary>
		/// Конвертирует значение <paramref name="value"/> в указанную единицу измерения.
		/// </summary>
		/// <param name="value">Значение для конвертации.</param>
		/// <param name="fromBasic">
		/// Значение типа <see cref="Boolean"/> определяющее направление преобразования.
		/// Используется только для обратной совместимости со старым API работы с размерностями.
		/// </param>
		/// <returns>Конвертированное значение.</returns>
		public Double Convert(Double value, Boolean fromBasic)
		{
			// A basic unit returns the value unchanged whichever direction is asked for.
			if (IsBasic)
			{
				return value;
			}
			// When fromBasic is false the value is read as being in this unit and turned into the
			// basic unit.
			if (!fromBasic)
			{
				return ConvertToBasic(value);
			}
			return ConvertFromBasic(value);
		}

		/// <summary>
		/// Конвертирует значение <paramref name="value"/> в указанную единицу измерения.
		/// </summary>
		/// <param name="value">Значение для конвертации.</param>
		/// <param name="id">Идентификатор единицы измерения, в которую необходимо сконвертировать значение <paramref name="value"/> .</param>
		/// <returns>Конвертированное значение.</returns>
		public Double Convert(Double value, String id)
		{
			// A null or empty target means the basic unit.
			if (String.IsNullOrEmpty(id))
			{
				if (IsBasic)
				{
					return value;
				}
				return ConvertToBasic(value);
			}
			// The lookup goes through the nature's units, so only units of the same nature are
			// valid targets.
			Unit unit = Nature.Units[id];
			if (unit is null)
			{
				throw new ArgumentOutOfRangeException(@"id");
			}
			return Convert(value, unit);
		}

		/// <summary>
		/// Конвертирует значение <paramref name="value"/> в указанную единицу измерения.
		/// </summary>
		/// <param name="value">Значение для конвертации.</param>
		/// <param name="unit">Единица измерения, в которую необходимо сконвертировать значение <paramref name="value"/> .</param>
		/// <returns>Конвертированное значение.</returns>
		public Double Convert(Double value, Unit unit)
		{
			if (unit is null)
			{
				if (IsBasic)
				{
					return value;
				}
				return ConvertToBasic(value);
			}
			// The target must be the very instance registered in this nature; an equal unit from
			// another directory instance is rejected.
			if (!ReferenceEquals(Nature.Units[unit.Id], unit))
			{
				throw new ArgumentOutOfRangeException(@"unit");
			}
			// Conversion always passes through the basic unit: this unit to basic, then basic to
			// the target. With a factor of 1000 here and 1 in the target, 5 becomes 5 / 1000 =
			// 0.005.
			var valueInBasic = ConvertToBasic(value);
			return unit.ConvertFromBasic(valueInBasic);
		}

		/// <summary>
		/// Конвертирует значение в строке <paramref name="value"/> в указанную единицу измерения.
		/// </summary>
		/// <param name="value">Значение для конвертации.</param>
		/// <param name="id">Идентификатор единицы измерения, в которую необходимо сконвертировать значение <paramref name="value"/> .</param>
		/// <returns>Конвертированное значение.</returns>
		public String Convert(String value, String id)
		{
			if (String.IsNullOrEmpty(id))
			{
				if (IsBasic)
				{
					return value;
				}
				return ConvertToBasic(value);
			}
			Unit unit = Nature.Units[id];
			if (unit is null)
			{
				throw new ArgumentOutOfRangeException(@"id");
			}
			return Convert(value, unit);
		}

		/// <summary>
		/// Конвертирует значение в строке <paramref name="value"/> в указанную единицу измерения.
		/// </summary>
		/// <param name="value">Значение для конвертации.</param>
		/// <param name="unit">Единица измерения, в которую необходимо сконвертировать значение <paramref name="value"/> .</param>
		/// <returns>Конвертированное значение.</returns>
		public String Convert(String value, Unit unit)
		{
			if (unit is null)
			{
				if (IsBasic)
				{
					return value;
				}
				return ConvertToBasic(value);
			}
			// Same identity check as the numeric overload.
			if (!ReferenceEquals(Nature.Units[unit.Id], unit))
			{
				throw new ArgumentOutOfRangeException(@"unit");
			}
			var valueInBasic = ConvertToBasic(value);
			return unit.ConvertFromBasic(valueInBasic);
		}

		internal Double ConvertFromBasic(Double value)
		{
			// A non-zero factor wins and the formula is ignored; a factor of exactly zero falls
			// back to the formula.
			if (Math.Abs(FromBasicFactor - 0.0) > Double.Epsilon)
			{
				// Example: with factor 1000, 2.5 in basic units becomes 2500.
				return value * FromBasicFactor;
			}
			// The value is written with invariant culture so the formula always uses a dot as the
			// decimal separator.
			var formula = CreateFromBasicFormula(value.ToString(CultureInfo.InvariantCulture));
			var calculator = new Calculator();
			var res = calculator.Calculate(formula);
			// The calculator's string result is read back with invariant number format.
			return System.Convert.ToDouble(res, CultureInfo.InvariantCulture.NumberFormat);
		}

		internal string ConvertFromBasic(string value)
		{
			// Null or empty input is returned as is.
			if (String.IsNullOrEmpty(value))
			{
				return value;
			}

			// The range form is "a - b", with a space on each side of the dash.
			var match = _RangeRegEx.Match(value);
			if (match.Groups.Count == 3)
			{
				var val1 = ConvertSimpleValueFromBasic(match.Groups[1].Value);
				var val2 = ConvertSimpleValueFromBasic(match.Groups[2].Value);
				return $"{val1} - {val2}";
			}

			match = _AllowanceRegEx.Match(value);
			// The tolerance form is "value(lower;upper)", for example "10(-0.1;0.2)"; each of the
			// three parts is converted on its own.
			if (match.Groups.Count == 4)
			{
				var val1 = ConvertSimpleValueFromBasic(match.Groups[1].Value);
				var val2 = ConvertSimpleValueFromBasic(match.Groups[2].Value);
				var val3 = ConvertSimpleValueFromBasic(match.Groups[3].Value);
				return $"{val1}({val2};{val3})";
			}

			// Text that fits neither form turns into an empty string.
			return string.Empty;
		}

		internal Double ConvertToBasic(Double value)
		{
			if (Math.Abs(FromBasicFactor - 0.0) > Double.Epsilon)
			{
				// Example: with factor 1000, 2500 becomes 2.5.
				return value / FromBasicFactor;
			}
			var formula = CreateToBasicFormula(value.ToString(CultureInfo.InvariantCulture));
			var calculator = new Calculator();
			var res = calculator.Calculate(formula);
			return System.Convert.ToDouble(res,CultureInfo.InvariantCulture.NumberFormat);
		}

		internal string ConvertToBasic(string value)
		{
			if (String.IsNullOrEmpty(value))
			{
				return value;
			}

			var match = _RangeRegEx.Match(value);
			if (match.Groups.Count == 3)
			{
				var val1 = ConvertSimpleValueToBasic(match.Groups[1].Value);
				var val2 = ConvertSimpleValueToBasic(match.Groups[2].Value);
				return $"{val1} - {val2}";
			}

			match = _AllowanceRegEx.Match(value);
			if (match.Groups.Count == 4)
			{
				var val1 = ConvertSimpleValueToBasic(match.Groups[1].Value);
				var val2 = ConvertSimpleValueToBasic(match.Groups[2].Value);
				var val3 = ConvertSimpleValueToBasic(match.Groups[3].Value);
				return $"{val1}({val2};{val3})";
			}

			return string.Empty;
		}

		private string CreateFromBasicFormula(string value)
		{
			// A formula without the placeholder is appended to the value: "*2+1" with 3 gives
			// "3*2+1".
			if (!FromBasicFormula.Contains(@"Param"))
			{
				return value + FromBasicFormula;
			}
			// Otherwise every "Param" is replaced with the value.
			return FromBasicFormula.Replace(@"Param", value);
		}

		private string CreateToBasicFormula(string value)
		{
			if (!ToBasicFormula.Contains(@"Param"))
			{
				return value + ToBasicFormula;
			}
			return ToBasicFormula.Replace(@"Param", value);
		}

		private string ConvertSimpleValueFromBasic(string value)
		{
			// A part that fails to parse as a number goes through the formula even when a factor
			// is set.
			if (Math.Abs(FromBasicFactor - 0.0) > Double.Epsilon)
			{
				if (Double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var val))
				{
					return (val * FromBasicFactor).ToString(CultureInfo.InvariantCulture);
				}
			}

			var formula = CreateFromBasicFormula(value);
			var calculator = new Calculator();
			return calculator.Calculate(formula);
		}

		private string ConvertSimpleValueToBasic(string value)
		{
			if (Math.Abs(FromBasicFactor - 0.0) > Double.Epsilon)
			{
				if (Double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var val))
				{
					return (val / FromBasicFactor).ToString(CultureInfo.InvariantCulture);
				}
			}

			var formula = CreateToBasicFormula(value);
			var calculator = new Calculator();
			return calculator.Calculate(formula);
		}

		/// <summary>
		/// Singleline lets the greedy groups span line breaks; the last ";" and the closing ")" at
		/// the end split the parts.
		/// </summary>
		private static readonly Regex _AllowanceRegEx = new(@"^(.*)\((.*);(.*)\)$", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
		/// <summary>
		/// Greedy groups split at the last " - " in the text.
		/// </summary>
		private static readonly Regex _RangeRegEx = new(@"^(.*) - (.*)$", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
	}
}

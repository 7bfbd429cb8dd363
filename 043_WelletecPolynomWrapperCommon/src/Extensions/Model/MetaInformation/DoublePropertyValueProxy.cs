using System;
using System.Globalization;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.Double;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
	/// <summary>
	/// Представляет экземпляр свойства характеристики типа "Число с плавающей точкой".
	/// </summary>
	public class DoublePropertyValueProxy : PropertyValueProxy, IDoubleValue, IComparable
	{
		/// <summary>
		/// Создает новый экземпляр класса <see cref="DoublePropertyValueProxy"/>.
		/// </summary>
		/// <param name="commonModelRegistry">Реестр сведений об общей модели.</param>
		public DoublePropertyValueProxy(ICommonModelRegistry commonModelRegistry)
			: this(0, commonModelRegistry)
		{

		}

		/// <summary>
		/// Создает новый экземпляр класса <see cref="DoublePropertyValueProxy"/> для одного значения.
		/// </summary>
		/// <param name="value">Значение.</param>
		/// <param name="commonModelRegistry">Реестр сведений об общей модели.</param>
		/// <param name="hash">Хеш.</param>
		/// <param name="measureUnitId">Идентификатор единицы измерения.</param>
		public DoublePropertyValueProxy(
			double value,
			ICommonModelRegistry commonModelRegistry,
			ValueHash? hash = null,
			CoreObjectIdentifier? measureUnitId = null)
			: this(PropValueDoubleFormat.Simple, value, default, default, default, default, commonModelRegistry, hash,
				measureUnitId)
		{
		}

		/// <summary>
		/// Создает новый экземпляр класса <see cref="DoublePropertyValueProxy"/> для диапазона значений.
		/// </summary>
		/// <param name="minValue">Нижняя граница.</param>
		/// <param name="maxValue">Верхняя граница.</param>
		/// <param name="commonModelRegistry">Реестр сведений об общей модели.</param>
		/// <param name="hash">Хеш.</param>
		/// <param name="measureUnitId">Идентификатор единицы измерения.</param>
		public DoublePropertyValueProxy(
			double minValue,
			double maxValue,
			ICommonModelRegistry commonModelRegistry,
			ValueHash? hash = null,
			CoreObjectIdentifier? measureUnitId = null)
			: this(PropValueDoubleFormat.Range, default, minValue, maxValue, default, default, commonModelRegistry, hash,
				measureUnitId)
		{
		}

		/// <summary>
		/// Создает новый экземпляр класса <see cref="DoublePropertyValueProxy"/> для значения с диапазоном.
		/// </summary>
		/// <param name="value">Значение.</param>
		/// <param name="minValue">Нижняя граница.</param>
		/// <param name="maxValue">Верхняя граница.</param>
		/// <param name="commonModelRegistry">Реестр сведений об общей модели.</param>
		/// <param name="doubleFormat">Формат значения.</param>
		/// <param name="hash">Хеш.</param>
		/// <param name="measureUnitId">Идентификатор единицы измерения.</param>
		public DoublePropertyValueProxy(
			double value,
			double minValue,
			double maxValue,
			ICommonModelRegistry commonModelRegistry,
			PropValueDoubleFormat doubleFormat = PropValueDoubleFormat.NumberInRange,
			ValueHash? hash = null,
			CoreObjectIdentifier? measureUnitId = null)
			: this(doubleFormat, value, minValue, maxValue, 0, 0, commonModelRegistry, hash, measureUnitId)
		{
		}

		/// <summary>
		/// Создает новый экземпляр класса <see cref="DoublePropertyValueProxy"/>.
		/// </summary>
		/// <param name="formatType">Формат значения.</param>
		/// <param name="value">Значение.</param>
		/// <param name="minValue">Нижняя граница.</param>
		/// <param name="maxValue">Верхняя граница.</param>
		/// <param name="lowerTolerance">Нижний допуск.</param>
		/// <param name="upperTolerance">Верхний допуск.</param>
		/// <param name="commonModelRegistry">Реестр сведений об общей модели.</param>
		/// <param name="hash">Хеш.</param>
		/// <param name="measureUnitId">Идентификатор единицы измерения.</param>
		public DoublePropertyValueProxy(
			PropValueDoubleFormat formatType,
			double value,
			double minValue,
			double maxValue,
			double lowerTolerance,
			double upperTolerance,
			ICommonModelRegistry commonModelRegistry,
			ValueHash? hash = null,
			CoreObjectIdentifier? measureUnitId = null)
			: base(PropertyDefinitionType.Double, commonModelRegistry, hash)
		{
			FormatType = formatType;
			Value = value;
			MinValue = minValue;
			MaxValue = maxValue;
			LowerTolerance = lowerTolerance;
			UpperTolerance = upperTolerance;
			// A missing unit becomes Empty, so MeasureUnitId always holds a value.
			MeasureUnitId = measureUnitId ?? CoreObjectIdentifier.Empty;
		}

		/// <inheritdoc />
		public PropValueDoubleFormat FormatType { get; }

		/// <inheritdoc />
		public DoubleValueKind Kind => (DoubleValueKind)FormatType;

		/// <inheritdoc />
		public double Value { get; }

		/// <inheritdoc />
		public double MinValue { get; }

		/// <inheritdoc />
		public double MaxValue { get; }

		/// <inheritdoc />
		public double LowerTolerance { get; }

		/// <inheritdoc />
		public double UpperTolerance { get; }

		/// <inheritdoc />
		public CoreObjectIdentifier MeasureUnitId { get; }

		/// <inheritdoc />
		public int MeasureUnitObjectId => MeasureUnitId.ObjectId;

		/// <inheritdoc />
		public override string AsString()
		{
			// Only the default case uses invariant culture. The interpolated cases format their
			// numbers with the current culture.
			switch (FormatType)
			{
				case PropValueDoubleFormat.Range:
					// A range shows only its bounds, for example "2 .. 5"; Value is not printed.
					return $"{MinValue} .. {MaxValue}";
				case PropValueDoubleFormat.Tolerance:
					// The upper tolerance comes before the lower: Value 10, upper 0.2 and lower
					// 0.1 give "10(0.2;0.1)".
					return $"{Value}({UpperTolerance};{LowerTolerance})";
				case PropValueDoubleFormat.NumberInRange:
					// A number in a range, for example "5[2;8]".
					return $"{Value}[{MinValue};{MaxValue}]";
				default:
					return Value.ToString(CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// Сравнивает два объекта <see cref="IPropertyValueCommon"/> между собой и указывает, предшествует ли, 
		/// следует ли или находится в одной позиции в порядке сортировки с текущим объектом.
		/// </summary>
		/// <param name="propValue">Первое проверяемое значение.</param>
		/// <param name="otherValue">Второе проверяемое значение.</param>
		/// <returns>
		/// Значение, показывающее, каков относительный порядок сравниваемых объектов. 
		/// Полученные значения: &lt;0 - это текущий объект предшествует объекту obj в порядке сортировки; 
		/// 0 - Это текущий объект находится в той же позиции в порядке сортировки, что и объект obj; 
		/// &gt;0 - Этот текущий объект следует за объектом obj в порядке сортировки.
		/// </returns>
		public new static int CompareTo(
			IPropertyValueCommon propValue,
			IPropertyValueCommon otherValue)
		{
			// A non-null value of another type throws at this cast. A null value passes the cast,
			// and this value sorts after it.
			IDoubleValue concreteDouble = (IDoubleValue)otherValue;
			if (concreteDouble is null)
			{
				return 1;
			}

			return DoubleValueTools.Compare((IDoubleValue)propValue, concreteDouble);
		}

		/// <inheritdoc />
		public override int CompareTo(IPropertyValueCommon otherValue)
		{
			return CompareTo(this, otherValue);
		}

		/// <inheritdoc />
		public override bool Equal(IPropertyValueCommon otherValue)
		{
			IDoubleValue otherDouble = otherValue as IDoubleValue;
			// Both the hash and the value must match, and a value of another type is never equal.
			return otherDouble is not null && Hash == otherValue.Hash && DoubleValueTools.Equal(this, otherDouble);
		}

		/// <inheritdoc />
		public override byte[] ToBytes()
		{
			return DoubleValueTools.GetBytes(this);
		}

		/// <summary>
		/// Удовлетворяет ли значение <see cref="IPropertyValueCommon"/> эталону <see cref="IPropertyValueCommon"/> в соответствии 
		/// с указанной операцией и установленной опцией.
		/// </summary>
		/// <param name="propValue">Проверяемое значение.</param>
		/// <param name="operation">Операция.</param>
		/// <param name="options">Коллекция опций.</param>
		/// <param name="pattern">Эталон.</param>
		/// <returns>Результат валидации: удовлетворяет ли значение указанной операции.</returns>
		/// <exception cref="System.ArgumentOutOfRangeException">При передаче некорректного значения операции.</exception>
		public static new bool Suited(
			IPropertyValueCommon propValue,
			int operation,
			int options,
			IPropertyValueCommon pattern)
		{
			DoubleComparisonOperation comparisonOperation = (DoubleComparisonOperation)operation;
			DoubleComparisonOptions doubleOptions = (DoubleComparisonOptions)options;

			switch (comparisonOperation)
			{
				case DoubleComparisonOperation.Equal:
					// Equality takes no options, so they are not passed on.
					return DoubleValueTools.Equal((IDoubleValue)propValue, (IDoubleValue)pattern);
				case DoubleComparisonOperation.NotEqual:
					// Defined as the negation of Equal, so the two never agree.
					return !Suited(propValue, (int)DoubleComparisonOperation.Equal, options, pattern);
				case DoubleComparisonOperation.Greater:
					DoubleRange propRange = DoubleValueTools.GetRange((IDoubleValue)propValue);
					DoubleRange pattRange = DoubleValueTools.GetRange((IDoubleValue)pattern);
					// Without PartialEntry the whole value range must lie above the pattern: the
					// value's low edge must exceed the pattern's high edge. With PartialEntry only
					// the high edges are compared. For value 4..9 against pattern 5..7, the strict
					// test 4 > 7 fails and the partial test 9 > 7 holds.
					return doubleOptions.HasFlag(DoubleComparisonOptions.PartialEntry)
						? propRange.High > pattRange.High
						: propRange.Low > pattRange.High;
				case DoubleComparisonOperation.GreaterOrEqual:
					DoubleRange propRange1 = DoubleValueTools.GetRange((IDoubleValue)propValue);
					DoubleRange pattRange1 = DoubleValueTools.GetRange((IDoubleValue)pattern);
					// Uses the same edges as Greater, but a value on the boundary also matches.
					return doubleOptions.HasFlag(DoubleComparisonOptions.PartialEntry)
						? propRange1.High >= pattRange1.High
						: propRange1.Low >= pattRange1.High;
				case DoubleComparisonOperation.Less:
					DoubleRange propRange2 = DoubleValueTools.GetRange((IDoubleValue)propValue);
					DoubleRange pattRange2 = DoubleValueTools.GetRange((IDoubleValue)pattern);
					// The mirror of Greater. Without PartialEntry the value's high edge must be
					// below the pattern's low edge; with it only the low edges are compared. For
					// value 4..9 against 5..7, the strict test 9 < 5 fails and the partial test 4
					// < 5 holds.
					return doubleOptions.HasFlag(DoubleComparisonOptions.PartialEntry)
						? propRange2.Low < pattRange2.Low
						: propRange2.High < pattRange2.Low;
				case DoubleComparisonOperation.LessOrEqual:
					DoubleRange propRange3 = DoubleValueTools.GetRange((IDoubleValue)propValue);
					DoubleRange pattRange3 = DoubleValueTools.GetRange((IDoubleValue)pattern);
					// Uses the same edges as Less, but a value on the boundary also matches.
					return doubleOptions.HasFlag(DoubleComparisonOptions.PartialEntry)
						? propRange3.Low <= pattRange3.Low
						: propRange3.High <= pattRange3.Low;
				case DoubleComparisonOperation.Contains:
					DoubleRange propRange4 = DoubleValueTools.GetRange((IDoubleValue)propValue);
					DoubleRange pattRange4 = DoubleValueTools.GetRange((IDoubleValue)pattern);
					// Without PartialEntry the value's range must hold the pattern's range
					// entirely, as 0..10 holds 3..5. With PartialEntry any overlap is enough.
					return doubleOptions.HasFlag(DoubleComparisonOptions.PartialEntry)
						? propRange4.HasIntersection(pattRange4)
						: propRange4.CompletelyContains(pattRange4);
				case DoubleComparisonOperation.IsContained:
					// Swaps the operands so the pattern must contain the value, with the same
					// options.
					return Suited(pattern, (int)DoubleComparisonOperation.Contains, options, propValue);
				case DoubleComparisonOperation.NotContains:
					return !Suited(propValue, (int)DoubleComparisonOperation.Contains, options, pattern);
				case DoubleComparisonOperation.IsNotContained:
					// Negates IsContained, which in turn swaps the operands.
					return !Suited(propValue, (int)DoubleComparisonOperation.IsContained, options, pattern);
				// None and NullValue never match and AnyValue always does, whatever the pattern.
				case DoubleComparisonOperation.None:
					return false;
				case DoubleComparisonOperation.NullValue:
					return false;
				case DoubleComparisonOperation.AnyValue:
					return true;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <inheritdoc />
		public override bool Suited(int operation, int options, IPropertyValueCommon pattern)
		{
			return Suited(this, operation, options, pattern);
		}

		/// <inheritdoc />
		public int CompareTo(object obj)
		{
			// Lets values be ordered through the non-generic IComparable, which general comparers
			// use. A null argument sorts before this value, and an object that is not an
			// IPropertyValueCommon throws.
			return CompareTo(this, (IPropertyValueCommon)obj);
		}
	}
}

using System;
using System.Globalization;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.DateTime;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
	/// <summary>
	/// Класс эмуляции свойства характеристики типа "Дата/Время"
	/// </summary>
	public class DateTimePropertyValueProxy : PropertyValueProxy, IDateTimeValue
	{
		/// <summary>
		/// Создает новый экземпляр класса <see cref="DateTimePropertyValueProxy"/>.
		/// </summary>
		/// <param name="commonModelRegistry">Реестр сведений об общей модели.</param>
		public DateTimePropertyValueProxy(ICommonModelRegistry commonModelRegistry)
			: this(DateTime.Now, false, commonModelRegistry)
		{

		}

		/// <summary>
		/// Создает новый экземпляр класса <see cref="DateTimePropertyValueProxy"/>.
		/// </summary>
		/// <param name="value">Значение.</param>
		/// <param name="useTime">Используется ли компонента времени.</param>
		/// <param name="commonModelRegistry">Реестр сведений об общей модели.</param>
		/// <param name="hash">Хеш.</param>
		public DateTimePropertyValueProxy(
			DateTime value,
			bool useTime,
			ICommonModelRegistry commonModelRegistry,
			ValueHash? hash = null)
			: base(PropertyDefinitionType.DateTime, commonModelRegistry, hash)
		{
			UseTime = useTime;
			// With time, whole seconds are kept; without it, the time becomes midnight. Anything
			// below a second is dropped and the kind becomes Unspecified. For example,
			// 14:05:30.750 is stored as 14:05:30, or as 00:00:00 of the same day without time.
			Value = useTime
				? new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second)
				: new DateTime(value.Year, value.Month, value.Day);
		}

		/// <inheritdoc />
		public DateTime Value { get; }

		/// <inheritdoc />
		public bool UseTime { get; }

		/// <inheritdoc />
		public override bool IsFastEqual(int options)
		{
			// True only when no options are set and the value keeps its time. Any ignore flag, or
			// a date-only value, needs the part-by-part check in Suited.
			return options == 0 && UseTime;
		}

		/// <inheritdoc />
		public override string AsString()
		{
			// Invariant culture keeps the text the same whatever the current culture is.
			return Value.ToString(CultureInfo.InvariantCulture);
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
			IDateTimeValue concreteDateTime = (IDateTimeValue)otherValue;
			if (concreteDateTime is null)
			{
				return 1;
			}

			return DateTimeValueTools.Compare((IDateTimeValue)propValue, concreteDateTime);
		}

		/// <inheritdoc />
		public override int CompareTo(IPropertyValueCommon otherValue)
		{
			return CompareTo(this, otherValue);
		}

		/// <inheritdoc />
		public override bool Equal(IPropertyValueCommon otherValue)
		{
			IDateTimeValue otherDateTime = otherValue as IDateTimeValue;
			// Both the hash and the value must match, and a value of another type is never equal.
			return otherDateTime is not null && Hash == otherValue.Hash && DateTimeValueTools.Equal(this, otherDateTime);
		}

		/// <inheritdoc />
		public override byte[] ToBytes()
		{
			return DateTimeValueTools.GetBytes(this);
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
			DateTimeComparisonOperation comparisonOperation = (DateTimeComparisonOperation)operation;

			// A missing pattern matches only AnyValue. This is checked before the pattern is read
			// below.
			if (pattern == null)
			{
				return comparisonOperation == DateTimeComparisonOperation.AnyValue;				
			}

			DateTimeComparisonOptions dateTimeOptions = (DateTimeComparisonOptions)options;

			DateTime dateTime = ((IDateTimeValue)propValue).Value;
			IDateTimeValue value = (IDateTimeValue)pattern;
			DateTime patternDateTime = value.Value;

			// The time part is compared only when the pattern carries it; the value's own UseTime
			// plays no role. A date-only pattern of 2024-03-10 equals a value of 2024-03-10 14:05.
			bool ignoreTime = !value.UseTime;

			var data = new DateTimeCompareOperator(dateTime, patternDateTime, dateTimeOptions, ignoreTime);

			switch (comparisonOperation)
			{
				case DateTimeComparisonOperation.Equal:
					return data.Equal();
				case DateTimeComparisonOperation.NotEqual:
					return data.NotEqual();
				case DateTimeComparisonOperation.Greater:
					return data.Greater();
				case DateTimeComparisonOperation.LessOrEqual:
					return data.LessOrEqual();
				case DateTimeComparisonOperation.Less:
					return data.Less();
				case DateTimeComparisonOperation.GreaterOrEqual:
					return data.GreaterOrEqual();
				// With a pattern present, None and NullValue never match and AnyValue always does.
				case DateTimeComparisonOperation.None:
					return false;
				case DateTimeComparisonOperation.NullValue:
					return false;
				case DateTimeComparisonOperation.AnyValue:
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
	}
}

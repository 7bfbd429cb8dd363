using System;
using System.Text;
using System.Text.Json;
using Welletec.ComplexValues.DataModels;
using Welletec.Data;

namespace Welletec.ComplexValues
{
	/// <summary>
	/// Текст.
	/// </summary>
	[DisplayName(typeof(ComplexValues.Resources), nameof(ComplexValues.Resources.TextValue), "Текст")]
	public sealed class TextValue : ComplexValue, ICloneable, IEquatable<TextValue>
	{
		#region Constructors

		/// <summary>
		/// Инициализирует объект по умолчанию.
		/// </summary>
		public TextValue()
		{
		}

		/// <summary>
		/// Инициализирует объект из DTO-объекта.
		/// </summary>
		/// <param name="data">DTO-объект.</param>
		public TextValue(TextValueDto data)
		{
			// The DTO value is copied with the same null fallback as the Value setter.
			_Value = data.Value ?? string.Empty;
		}

		#endregion Constructors

		#region Public Properties

		/// <summary>
		/// Значение текста.
		/// </summary>
		/// <remarks>
		/// Текст поддерживает форматирование с помощью Markdown, в том числе HTML-тегов.
		/// В строке также поддерживаются следующие теги:
		/// - Цвета: black - чёрный, blue - синий, brown - коричневый, cadet - морской волны, crimson - малиновый, cyan - бирюзовый,
		/// deepmagenta - фиолетовый, gray - серый, green - зелёный, magenta - фуксия, orange - оранжевый, violet - фиалковый, yellow - жёлтый, white - белый.
		/// - Стиль оформления рамки: noneframe - нет рамки, rect - прямоугольник, rtrect - прямоугольник со скруглением справа, ltrect - прямоугольник со скруглением слева, eframe - эллипс,
		/// rhomb - ромб, hexag - шестиугольник.
		/// - Оформление рамки: framecolor("цвет") - цвет линии, press("цвет") - цвет фона.
		/// - Отображение оформления: showcross="penabled" - отображать перечёркивание, showcross="uenabled" - отображать подчёркивание, showcross="senabled" - отображать зачёркивание.
		/// - Замещения символов: err="X00" - код символа (16-ричный), где X - тип символа: р - греческий, у - украинский, м - специальный, 
		/// г - символ голосового сообщения "глухой", н - символ голосового сообщения "неразборчиво", п - символ голосового сообщения "помехи на линии".
		/// - press - для текста указывается цвет фона, framecolor - цвет рамки, noneframe - отображение без рамки, rect - рамка в форме прямоугольника, eframe - рамка в форме элипса.
		/// - br - перевод строки, brk - обязательный перевод строки.
		/// - Символы «Тильда» (~), «Двоеточие» (:), «Труба» (|), «Квадратные скобки» ([, ]), апострофа (') используются как знаковые функциональные обозначения и не копируются. Заменить этос символы из заданного текста можно следующими шестнадцатеричными кодами: ':' - err="м3A", '~' - err="м7E", '\'' - err="м27", '[' - err="м5B", ']' - err="м5D", '|' - err="м7C".
		/// </remarks>
		public string Value
		{
			get => _Value;
			// Null becomes empty, so parsing and comparisons get a string when the value is set
			// through this property.
			set => _Value = value ?? string.Empty;
		}

		/// <summary>
		/// Возвращает значение, указывающее, что объект не содержит данные.
		/// </summary>
		public override bool IsEmpty => string.IsNullOrEmpty(_Value);

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Создаёт объект из бинарных данных.
		/// </summary>
		/// <param name="data">Бинарные данные.</param>
		/// <returns>Объект.</returns>
		public static TextValue FromByteArray(byte[] data)
		{
			var result = new TextValue();
			try
			{
				// Raw UTF-8 with no header, the mirror of ToByteArray. A null array throws inside
				// GetString and is reported as an unsupported format.
				result._Value = Encoding.UTF8.GetString(data);
			}
			catch (Exception ex)
			{
				throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported, ex);
			}
			return result;
		}

		/// <summary>
		/// Создаёт объект из данных JSON.
		/// </summary>
		/// <param name="data">Данные JSON.</param>
		/// <returns>Объект.</returns>
		public static TextValue FromJson(string data)
		{
			// A JSON literal null gives a null DTO, which is rejected here. Malformed JSON throws
			// from the serializer unwrapped.
			var dto = JsonSerializer.Deserialize<TextValueDto>(data);
			if (dto == null)
				throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported);
			return new(dto);
		}

		#endregion Public Methods

		#region Inherited Methods

		/// <summary>
		/// Сбрасывает значение объекта.
		/// </summary>
		public override void Clear()
		{
			_Value = string.Empty;
		}

		/// <summary>
		/// Создаёт копию объекта.
		/// </summary>
		/// <returns>Копия объекта.</returns>
		public TextValue Clone()
		{
			return new TextValue { _Value = _Value };
		}

		object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// Сравнивает объект с другим объектом.
		/// </summary>
		/// <param name="value">Объект для сравнения.</param>
		/// <param name="method">Метод сравнения.</param>
		/// <returns>Результат сравнения.</returns>
		public override bool Compare(object value, ComparisonMethod method)
		{
			if (value == null)
				return false;
			// Comparison is against the raw markup text, tags included, not the rendered text. So
			// a plain string equal to the visible text does not match when the value has tags.
			string str = value is string strValue ? strValue : (value is TextValue txt ? txt._Value : (value.ToString() ?? string.Empty));
			return method switch
			{
				ComparisonMethod.Equals => string.CompareOrdinal(_Value, str) == 0,
				ComparisonMethod.NotEquals => string.CompareOrdinal(_Value, str) != 0,
				ComparisonMethod.Contains => _Value.IndexOf(str, StringComparison.Ordinal) != -1,
				ComparisonMethod.NotContains => _Value.IndexOf(str, StringComparison.Ordinal) == -1,
				_ => throw new UnsupportedComparisonMethodException(method),
			};
		}

		/// <summary>
		/// Преобразует объект в бинарные данные.
		/// </summary>
		/// <returns>Бинарные данные.</returns>
		public override byte[] ToByteArray()
		{
			return Encoding.UTF8.GetBytes(_Value);
		}

		/// <summary>
		/// Возвращает строковое представление значения объекта.
		/// </summary>
		/// <returns>Строковое представление значения объекта.</returns>
		public override string ToString()
		{
			return _Value;
		}

		/// <summary>
		/// Возвращает строковое представление значения объекта по заданному коду формата и сведениям о формате, с учётом языковых и региональных параметров.
		/// Для пользовательских реализаций не ButtonedNumericValue, формат по умолчанию игнорируется.
		/// </summary>
		/// <param name="format">Код формата, поддерживающий форматы значения объекта.</param>
		/// <param name="formatProvider">Сведения, предоставляющие возможности форматирования, определяющие языковые и региональные параметры для определённого формата по умолчанию.</param>
		/// <returns>Строковое представление значения.</returns>
		public override string ToString(string format, IFormatProvider formatProvider)
		{
			// Default returns the markup unchanged. Any other format parses the tags and renders
			// them with the "S" format of TaggedText.
			return EnsureFormat(format) switch
			{
				ComplexValueStringFormat.Tagged => _Value,
				_ => TaggedText.Parse(_Value).ToString("S"),
			};
		}

		#endregion Inherited Methods

		#region Internal data

		/// <summary>
		/// Значение текста.
		/// </summary>
		private string _Value = string.Empty;

		#endregion Internal data

		#region DTO

		/// <summary>
		/// Конвертирует объект в DTO-объект.
		/// </summary>
		/// <returns>DTO-объект.</returns>
		public TextValueDto ToDto() => new()
		{
			Value = _Value,
		};

		#endregion DTO

		#region IEquatable

		/// <summary>
		/// Индикатор равенства другому объекту того же типа.
		/// </summary>
		/// <param name="other">Объект для сравнения с данным объектом.</param>
		/// <returns>Результат сравнения.</returns>
		public bool Equals(TextValue? other)
		{
			// A null other makes Compare return false.
			return Compare(other, ComparisonMethod.Equals);
		}

		#endregion IEquatable
	}
}

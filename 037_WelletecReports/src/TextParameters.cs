namespace Welletec.Reports {

    /// <summary>
    /// Параметры текста
    /// </summary>
    public class TextParameters : ObservableObject {

        private double _angle;
        private uint _color;
        private string _fontName;
        private double _fontSize;
        private HorizontalAlignment _horizontalAlignment;
        private bool _isBold;
        private bool _isItalic;
        private bool _isStrikethrough;
        private bool _isUnderline;
        private double _lineHeight;
        private Thickness _margin;
        private VerticalAlignment _verticalAlignment;
        private bool _wrapText;

        /// <summary>
        /// Конструктор
        /// </summary>
        public TextParameters() {
            _fontName = Globals.DEFAULT_FONT_NAME;
            _fontSize = Globals.DEFAULT_FONT_SIZE;
            _color = Globals.DEFAULT_FONT_COLOR;

            // New parameters default to italic text with a 0.5 left margin, bottom alignment and
            // wrapping on.
            _isItalic = true;
            _margin = new Thickness(0.5, 0, 0, 0);
            _horizontalAlignment = Welletec.Reports.HorizontalAlignment.Left;
            _verticalAlignment = Welletec.Reports.VerticalAlignment.Bottom;

            _lineHeight = 0;
            _wrapText = true;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        internal TextParameters(DataModels.TextParameters data) {
            _angle = data.Angle;
            _color = data.Color;
            // Interned because many parameter sets share few font names; this throws if
            // data.FontName is null.
            _fontName = string.Intern(data.FontName);
            _fontSize = data.FontSize;
            _isBold = data.IsBold;
            _isItalic = data.IsItalic;
            _isUnderline = data.IsUnderline;
            _isStrikethrough = data.IsStrikethrough;
            _margin = data.Margin;
            _verticalAlignment = data.VerticalAlignment;
            _horizontalAlignment = data.HorizontalAlignment;
            _lineHeight = data.LineHeight;
            _wrapText = data.WrapText;
        }
        /// <summary>
        /// Угол поворота текста, по часовой стрелке град, при этом 0.0 отсчитывается слева-направо
        /// </summary>
        public double Angle {
            get => _angle;
            set => SetField(ref _angle, value);
        }

        /// <summary>
        /// Цвет шрифта
        /// </summary>
        public uint Color {
            get => _color;
            set => SetField(ref _color, value);
        }

        /// <summary>
        /// Название шрифта
        /// </summary>
        public string FontName {
            get => _fontName;
            // Null is stored as an empty string, so FontName never holds null after being set.
            set => SetField(ref _fontName, value ?? string.Empty);
        }

        /// <summary>
        /// Размер шрифта
        /// </summary>
        public double FontSize {
            get => _fontSize;
            set => SetField(ref _fontSize, value);
        }

        /// <summary>
        /// Выравнивание по горизонтали
        /// </summary>
        public HorizontalAlignment HorizontalAlignment {
            get => _horizontalAlignment;
            set => SetField(ref _horizontalAlignment, value);
        }

        /// <summary>
        /// Признак того, что текст должен быть выделен жирным
        /// </summary>
        public bool IsBold {
            get => _isBold;
            set => SetField(ref _isBold, value);
        }

        /// <summary>
        /// Признак того, что текст должен быть выделен курсивом
        /// </summary>
        public bool IsItalic {
            get => _isItalic;
            set => SetField(ref _isItalic, value);
        }

        /// <summary>
        /// Признак того, что текст должен быть перечёркнут
        /// </summary>
        public bool IsStrikethrough {
            get => _isStrikethrough;
            set => SetField(ref _isStrikethrough, value);
        }

        /// <summary>
        /// Признак того, что текст должен быть подчёркнут
        /// </summary>
        public bool IsUnderline {
            get => _isUnderline;
            set => SetField(ref _isUnderline, value);
        }

        /// <summary>
        /// Коэффициент отступа между строками: при 1.0 строки располагаются вплотную друг за другом, без дополнительных вертикальных отступов; 
        /// 1.5 - половина размера шрифта выделяется в качестве дополнительного вертикального пространства между строк; 
        /// 0.0 - параметр не задан явно (действует значения по умолчанию)
        /// </summary>
        public double LineHeight {
            get => _lineHeight;
            set => SetField(ref _lineHeight, value);
        }

        /// <summary>
        /// Отступ от области, в которой находится текст
        /// </summary>
        public Thickness Margin {
            get => _margin;
            set => SetField(ref _margin, value);
        }

        /// <summary>
        /// Выравнивание по вертикали
        /// </summary>
        public VerticalAlignment VerticalAlignment {
            get => _verticalAlignment;
            set => SetField(ref _verticalAlignment, value);
        }

        /// <summary>
        /// Разрешить перенос по словам, если текст не умещается по ширине
        /// </summary>
        public bool WrapText {
            get => _wrapText;
            // Uses the delegate overload of SetField, unlike the other properties.
            set => SetField(v => _wrapText = v, _wrapText, value, nameof(WrapText));
        }

        /// <summary>
        /// Метод копирования параметров текста в другой экземпляр
        /// </summary>
        /// <param name="other">Копируемые параметры текста</param>
        public void CopyTo(TextParameters other) {
            // Fields are written directly, so no per-property change notifications are raised. A
            // single notification named CopyTo follows, and listeners must treat it as meaning
            // that everything changed.
            other._angle = this._angle;
            other._color = this._color;
            other._fontName = this._fontName;
            other._fontSize = this._fontSize;
            other._isBold = this._isBold;
            other._isItalic = this._isItalic;
            other._isUnderline = this._isUnderline;
            other._isStrikethrough = this._isStrikethrough;
            other._horizontalAlignment = this._horizontalAlignment;
            other._verticalAlignment = this._verticalAlignment;
            other._margin = this._margin;
            other._lineHeight = this._lineHeight;
            other._wrapText = this._wrapText;

            other.OnPropertyChanged(nameof(CopyTo));
        }

        internal DataModels.TextParameters ToDataModel() {
            return new Welletec.Reports.DataModels.TextParameters {
                Angle = _angle,
                Color = _color,
                FontName = _fontName,
                FontSize = _fontSize,
                IsBold = _isBold,
                IsItalic = _isItalic,
                IsUnderline = _isUnderline,
                IsStrikethrough = _isStrikethrough,
                HorizontalAlignment = _horizontalAlignment,
                VerticalAlignment = _verticalAlignment,
                Margin = _margin,
                LineHeight = _lineHeight,
                WrapText = _wrapText
            };
        }
    }
}

using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Values.EnumWithDescription.Double;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription
{
    /// <summary>Реализует операции сравнения элементов перечисления с описанием и числом с плавающей точкой, элементы являются частью выборки свойств PPMS</summary>
    internal struct EnumDoubleCompareOperator
    {
        /// <summary>Значение элемента перечисления</summary>
        private readonly IEnumDoubleItem _enumDoubleItem;

        /// <summary>Значение элемента перечисления</summary>
        private readonly double _value;

        /// <summary>Значение шаблона по которому выбираются свойства</summary>
        private readonly IEnumDoubleItem _patternEnumDoubleItem;

        /// <summary>Значение шаблона по которому выбираются свойства</summary>
        private readonly double _patternValue;

        /// <summary>
        /// The numbers are read once at construction; a null item throws here.
        /// </summary>
        public EnumDoubleCompareOperator(IEnumDoubleItem enumDoubleItem, IEnumDoubleItem patternEnumDoubleItem, EnumDoubleComparisonOptions enumDoubleOptions)
        {
            _enumDoubleItem = enumDoubleItem;
            _value = _enumDoubleItem.Value;
            _patternEnumDoubleItem = patternEnumDoubleItem;
            _patternValue = _patternEnumDoubleItem.Value;
        }

        /// <summary>Смотрит равно ли значение элемента перечисления и значение шаблона.&lt;br&gt;Чувствительно к регистру</summary>
        /// <returns><c>true</c> - равно, <c>false</c> - не равно</returns>
        public bool Equal()
        {
            // Equality uses the approximate AreAboutEqual on the numbers but exact equality on the
            // descriptions.
            return  DoubleExtensions.AreAboutEqual(_enumDoubleItem.Value, _patternEnumDoubleItem.Value) && _enumDoubleItem.Description == _patternEnumDoubleItem.Description;
        }

        /// <summary>Смотрит не равно ли значение элемента перечисления и значение шаблона.&lt;br&gt;Чувствительно к регистру</summary>
        /// <returns><c>true</c> - не равно, <c>false</c> - равно</returns>
        public bool NotEqual()
        {
            return !Equal();
        }

        /// <summary>Больше</summary>
        /// <returns><c>true</c> - больше, <c>false</c> - не больше</returns>
        public bool Greater()
        {
            // The ordering tests compare the numbers exactly and ignore the descriptions.
            return _value > _patternValue;
        }

        /// <summary>Меньше или равно</summary>
        /// <returns><c>true</c> - меньше или равно, <c>false</c> - больше</returns>
        public bool LessOrEqual()
        {
            return _value <= _patternValue;
        }

        /// <summary>Меньше</summary>
        /// <returns><c>true</c> - меньше, <c>false</c> - не меньше</returns>
        public bool Less()
        {
            return _value < _patternValue;
        }

        /// <summary>Больше или равно</summary>
        /// <returns><c>true</c> - больше или равно, <c>false</c> - меньше</returns>
        public bool GreaterOrEqual()
        {
            return _value >= _patternValue;
        }

        /// <summary>Содержит</summary>
        /// <returns><c>true</c> - содержит, <c>false</c> - не содержит</returns>
        public bool Contains()
        {
            // Contains only checks approximate equality of the numbers and ignores the
            // descriptions.
            return DoubleExtensions.AreAboutEqual(_value, _patternValue);
        }

        /// <summary>Не содержит</summary>
        /// <returns><c>true</c> - не содержит, <c>false</c> - содержит</returns>
        public bool NotContains()
        {
            return !Contains();
        }

        /// <summary>Находится внутри</summary>
        /// <returns><c>true</c> - находится внутри, <c>false</c> - не находится внутри</returns>
        public bool IsContained()
        {
            // For a single number, IsContained is the same as Contains.
            return Contains();
        }

        /// <summary>Не находится внутри</summary>
        /// <returns><c>true</c> - не находится внутри, <c>false</c> - находится внутри</returns>
        public bool IsNotContained()
        {
            return !IsContained();
        }
    }
}

using Welletec.Polynom.Common.Values.EnumWithDescription.Bool;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription
{
    /// <summary>Реализует операции сравнения элементов перечисления с описанием, элементы являются частью выборки свойств PPMS</summary>
    internal struct EnumBoolCompareOperator
    {
        /// <summary>Значение элемента перечисления</summary>
        private readonly IEnumBoolItem _enumBoolItem;

        /// <summary>Значение шаблона по которому выбираются свойства</summary>
        private readonly IEnumBoolItem _patternEnumBoolItem;

        /// <summary>
        /// The options are accepted but not stored, so they have no effect on the comparison.
        /// </summary>
        public EnumBoolCompareOperator(IEnumBoolItem enumBoolItem, IEnumBoolItem patternEnumBoolItem, EnumBoolComparisonOptions enumBoolOptions)
        {
            _enumBoolItem = enumBoolItem;
            _patternEnumBoolItem = patternEnumBoolItem;
        }

        /// <summary>Смотрит равно ли значение элемента перечисления и значение шаблона.&lt;br&gt;Чувствительно к регистру</summary>
        /// <returns><c>true</c> - равно, <c>false</c> - не равно</returns>
        public bool Equal()
        {
            // Both Value and Description must match, and descriptions are compared
            // case-sensitively with ordinal equality.
            return _enumBoolItem.Value == _patternEnumBoolItem.Value &&
                   _enumBoolItem.Description == _patternEnumBoolItem.Description;
        }

        /// <summary>Смотрит не равно ли значение элемента перечисления и значение шаблона.&lt;br&gt;Чувствительно к регистру</summary>
        /// <returns><c>true</c> - не равно, <c>false</c> - равно</returns>
        public bool NotEqual()
        {
            return !Equal();
        }
    }
}

/*
 * Evaluates one comparison between an enum-with-description int item and a pattern item; the int
 * proxy's Suited builds one per call and invokes the method for the requested operation. Equality
 * needs both the integer value and the description to match, ordering looks only at the integer
 * value, and every containment test reduces to equality.
 */
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.Int;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription
{
    internal struct EnumIntCompareOperator
    {
        private readonly IEnumIntItem _enumIntItem;
        private readonly IEnumIntItem _patternEnumIntItem;

        public EnumIntCompareOperator(IEnumIntItem enumIntItem, IEnumIntItem patternEnumIntItem,
            EnumIntComparisonOptions enumIntOptions)
        {
            _enumIntItem = enumIntItem;
            _patternEnumIntItem = patternEnumIntItem;
        }

        /// <summary>
        /// The casts reach each item's description, so two items with value 3 but different
        /// descriptions are not equal.
        /// </summary>
        public bool Equal() => _enumIntItem.Value == _patternEnumIntItem.Value && ((IEnumWithDescriptionItem) _enumIntItem).Description == ((IEnumWithDescriptionItem) _patternEnumIntItem).Description;

        public bool NotEqual() => !Equal();

        public bool Greater() => _enumIntItem.Value > _patternEnumIntItem.Value;

        public bool LessOrEqual() => !Greater();

        public bool Less() => _enumIntItem.Value < _patternEnumIntItem.Value;

        public bool GreaterOrEqual() => !Less();

        public bool Contains() => Equal();

        public bool NotContains() => !Contains();

        public bool IsContained() => Contains();

        public bool IsNotContained() => !IsContained();
    }
}

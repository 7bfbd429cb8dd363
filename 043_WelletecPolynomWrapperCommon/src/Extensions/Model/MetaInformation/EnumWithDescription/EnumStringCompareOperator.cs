/*
 * Evaluates one enum-string comparison between an item and a pattern item, each operation a method
 * returning a bool, with each negation simply inverting its partner.
 */
using System;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.String;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription
{
    internal struct EnumStringCompareOperator
    {
        private readonly IEnumStringItem _enumStringItem;
        private readonly IEnumStringItem _patternEnumStringItem;

        public EnumStringCompareOperator(IEnumStringItem enumStringItem, IEnumStringItem patternEnumStringItem, EnumStringComparisonOptions enumStringOptions)
        {
            _enumStringItem = enumStringItem;
            _patternEnumStringItem = patternEnumStringItem;
        }

        /// <summary>
        /// Compares both Value and Description with null propagation: two null items are equal, and
        /// a null item equals one whose Value and Description are both null.
        /// </summary>
        public bool Equal()
        {
            return _enumStringItem?.Value == _patternEnumStringItem?.Value && _enumStringItem?.Description == _patternEnumStringItem?.Description;
        }

        public bool NotEqual()
        {
            return !Equal();
        }

        public bool Contains()
        {
            return Contains(_enumStringItem, _patternEnumStringItem);
        }

        /// <summary>
        /// A missing pattern or pattern value matches anything, even a null item; otherwise a null
        /// item or value fails, and the test is Contains on Value.
        /// </summary>
        private bool Contains(IEnumStringItem leftItem, IEnumStringItem rightItem)
        {
            if (rightItem == null || rightItem.Value == null)
            {
                return true;
            }
            if (leftItem == null || leftItem.Value == null)
            {
                return false;
            }
            return leftItem.Value.Contains(rightItem.Value);
        }

        public bool NotContains()
        {
            return !Contains();
        }

        /// <summary>
        /// Swaps roles, asking whether the pattern's value contains the item's.
        /// </summary>
        public bool IsContained()
        {
            return Contains(_patternEnumStringItem, _enumStringItem);
        }

        public bool IsNotContained()
        {
            return !IsContained();
        }

        /// <summary>
        /// Passes the pattern value as the reference string and the item value as the cell string;
        /// any exception, such as one from a null value, yields false.
        /// </summary>
        public bool Iso13399()
        {
            try
            {
                return ComparisonOperationIso13399.ISO13399(_patternEnumStringItem.Value, _enumStringItem.Value);
            }
            catch (Exception)
            {
            }
            return false;
        }

    }
}

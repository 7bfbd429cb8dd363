/*
 * Lists the kinds of value an attribute can hold. Each main kind carries a localized display name
 * and a symbol character. Alias names below reuse the same numbers.
 */
using System.ComponentModel;

namespace Welletec.Reports
{
    public enum AttributeValueType
    {
        [DisplayName(typeof(Resources), nameof(Resources.ValueType_None)), Symbol('\ue2ba')]
        None = 0,
        [DisplayName(typeof(Resources), nameof(Resources.ValueType_Boolean)), Symbol('\uebab')]
        Boolean = 1,
        [DisplayName(typeof(Resources), nameof(Resources.ValueType_Integer)), Symbol('\uebA6')]
        Integer = 2,
        [DisplayName(typeof(Resources), nameof(Resources.ValueType_Double)), Symbol('\uebA7')]
        Double = 3,
        [DisplayName(typeof(Resources), nameof(Resources.ValueType_String)), Symbol('\ue320')]
        String = 4,
        [DisplayName(typeof(Resources), nameof(Resources.ValueType_Binary)), Symbol('\uebA8')]
        Binary = 5,
        // Other names the builder gives the same types.
        Int = Integer,
        /// <summary>
        /// Every alias takes its target's value: UInt, Int and System_Integer all equal Integer
        /// (2), so there is no separate unsigned kind, and turning a value back into a name may
        /// yield any alias.
        /// </summary>
        UInt = Integer,
        Bool = Boolean,
        Flag = Boolean,
        System_Integer = Integer,
        System_String = String,
    }
}

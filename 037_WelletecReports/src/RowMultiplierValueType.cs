/*
 * Says where a row multiplier's value comes from (a constant, an attribute or a function), each
 * with a localized display name.
 */
using System.ComponentModel;

namespace Welletec.Reports;

public enum RowMultiplierValueType
{
    [DisplayName(typeof(Resources), nameof(Resources.ValueType_Constant))]
    Constant = 0,
    [DisplayName(typeof(Resources), nameof(Resources.ValueType_Attribute))]
    Attribute = 1,
    [DisplayName(typeof(Resources), nameof(Resources.ValueType_Function))]
    Function = 2,
}

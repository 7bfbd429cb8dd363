/*
 * Flags enum for enumerated booleans, in which only None is defined.
 */
using System;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription
{
    [Flags]
    public enum EnumBoolComparisonOptions : uint
    {
        None = 0,
    }
}

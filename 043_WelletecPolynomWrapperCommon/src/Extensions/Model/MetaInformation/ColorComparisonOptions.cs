/*
 * Flag options for colour comparison, where each Ignore flag is one bit (1, 2, 4, 8) and All
 * combines the four into 15.
 */
using System;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    [Flags]
    public enum ColorComparisonOptions : uint
    {
        None = 0,
        IgnoreRed = 1,
        IgnoreGreen = 2,
        IgnoreBlue = 4,
        IgnoreAlpha = 8,
        All = IgnoreRed | IgnoreBlue | IgnoreGreen | IgnoreAlpha,
    }
}

/*
 * Flags start at 16, so IgnoreDays, IgnoreMonths and IgnoreYears combine into All, which is 112.
 */
using System;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    [Flags]
    public enum DateTimeComparisonOptions : uint
    {
        None = 0,
        IgnoreDays = 16,
        IgnoreMonths = 32,
        IgnoreYears = 64,
        All = IgnoreDays | IgnoreMonths | IgnoreYears
    }
}

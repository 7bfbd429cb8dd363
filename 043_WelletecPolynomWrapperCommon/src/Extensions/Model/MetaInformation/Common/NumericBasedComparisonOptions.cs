/*
 * Flag options for numeric comparison, where Nearest is the single bit 1.
 */
using System;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common
{
    [Flags]
    public enum NumericBasedComparisonOptions : uint
    {
        None = 0,
        Nearest = 1
    }
}

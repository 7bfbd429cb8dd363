/*
 * Flag options for text comparison, where All is CaseSensitive plus PartialEntry, giving 3.
 */
using System;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common
{
    [Flags]
    public enum TextBasedComparisonOptions : uint
    {
        None = 0,
        CaseSensitive = 1,
        PartialEntry = 2,
        All = CaseSensitive | PartialEntry
    }
}

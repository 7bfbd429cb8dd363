/*
 * Flag options for set comparison, where All is CaseSensitive plus PartialEntry, giving 3.
 */
using System;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    [Flags]
    public enum SetComparisonOptions : uint
    {
        None = 0,
        CaseSensitive = 1,
        PartialEntry = 2,
        All = CaseSensitive | PartialEntry
    }
}

/*
 * Flag options for enumerated strings, where All is CaseSensitive plus PartialEntry, giving 3.
 */
using System;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription
{
    [Flags]
    public enum EnumStringComparisonOptions : uint
    {
        None = 0,
        CaseSensitive = 1,
        PartialEntry = 2,
        All = CaseSensitive | PartialEntry
    }
}

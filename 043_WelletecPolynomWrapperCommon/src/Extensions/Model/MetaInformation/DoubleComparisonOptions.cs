/*
 * Flag options for double comparison, where All combines Nearest and PartialEntry, giving 3.
 */
using System;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    [Flags]
    public enum DoubleComparisonOptions : uint
    {
        None = 0,       
        Nearest = 1,
        PartialEntry = 2,        
        All = Nearest | PartialEntry
    }
}

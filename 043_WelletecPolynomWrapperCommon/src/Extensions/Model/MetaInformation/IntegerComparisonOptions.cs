/*
 * Flag options for integers, where All equals Nearest alone, giving 1.
 */
using System;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    [Flags]
    public enum IntegerComparisonOptions : uint
    {
        None = 0,
        Nearest = 1,
        All = Nearest
    }
}

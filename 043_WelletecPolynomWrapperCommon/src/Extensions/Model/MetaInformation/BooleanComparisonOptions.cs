/*
 * Flags enum of boolean comparison options, in which only None is defined.
 */
using System;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    [Flags]
    public enum BooleanComparisonOptions : uint
    {
        None = 0,
    }
}

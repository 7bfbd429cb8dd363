/*
 * Flags enum of boolean-based comparison options, in which only None is defined.
 */
using System;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common
{
    [Flags]
    public enum BooleanBasedComparisonOptions : uint
    {
        None = 0,
    }
}

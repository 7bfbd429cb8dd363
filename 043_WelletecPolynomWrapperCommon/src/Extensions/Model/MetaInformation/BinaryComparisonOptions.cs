/*
 * Flags enum of binary comparison options, in which only None is defined.
 */
using System;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    [Flags]
    public enum BinaryComparisonOptions : uint
    {
        None = 0,
    }
}

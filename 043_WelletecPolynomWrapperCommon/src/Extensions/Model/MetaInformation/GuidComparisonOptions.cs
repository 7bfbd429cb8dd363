/*
 * Flags enum of Guid comparison options, in which only None is defined.
 */
using System;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    [Flags]
    public enum GuidComparisonOptions : uint
    {
        None = 0,
    }
}

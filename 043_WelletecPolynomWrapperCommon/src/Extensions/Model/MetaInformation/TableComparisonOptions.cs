/*
 * Flags enum of table comparison options, in which only None is defined.
 */
using System;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    [Flags]
    public enum TableComparisonOptions : uint
    {
        None = 0,
    }
}

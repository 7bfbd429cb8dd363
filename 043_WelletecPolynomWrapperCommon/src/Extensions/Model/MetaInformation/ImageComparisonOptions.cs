/*
 * Flags enum of image comparison options, in which only None is defined.
 */
using System;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    [Flags]
    public enum ImageComparisonOptions : uint
    {
        None = 0,
    }
}

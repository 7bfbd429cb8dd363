/*
 * Flag options for optical comparison; the six Ignore flags take bits 1 to 32, and All combines
 * them into 63.
 */
using System;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    [Flags]
    public enum OpticalComparisonOptions : uint
    {
        None = 0,
        IgnoreAmbient = 1,
        IgnoreDiffuse = 2,
        IgnoreSpecular = 4,
        IgnoreShininess = 8,
        IgnoreTransparency = 16,
        IgnoreEmission = 32,
        All = IgnoreAmbient | IgnoreDiffuse | IgnoreSpecular | IgnoreShininess | IgnoreTransparency | IgnoreEmission
    }
}

/*
 * Flag options for enumerated doubles, where Nearest is bit 1 and there is no All member.
 */
using System;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription
{
    [Flags]
    public enum EnumDoubleComparisonOptions : uint
    {
        None = 0,
        Nearest = 1,
    }
}

/*
 * Flag set in which All, 0x03, combines Objects (0x01) and Count (0x02).
 */
using System;

namespace Welletec.Polynom.Common.Statistic
{
    [Flags]
    public enum StatisticOptions : uint
    {
        None = 0x00,
        Objects = 0x01,
        Count = 0x02,
        All = 0x03
    }
}

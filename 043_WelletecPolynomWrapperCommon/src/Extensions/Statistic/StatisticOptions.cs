/*
 * Flags that choose whether statistics gather objects, counts, or both.
 */
using System;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Statistic;

[Flags]
public enum StatisticOptions : uint
{
    None,
    Objects = 1 << 0,
    Count = 1 << 1,
    All = Objects | Count
}

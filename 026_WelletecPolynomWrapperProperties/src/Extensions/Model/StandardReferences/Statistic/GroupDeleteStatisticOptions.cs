using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.Statistic;

/// <summary>
/// Свойства удаления группы.
/// </summary>
[Flags]
public enum GroupDeleteStatisticOptions : uint
{
    /// <summary>
    /// Все указанные типы.
    /// </summary>
    All = 0b_00000000_00000000_00000000_00000000,

    /// <summary>
    /// Без опций.
    /// </summary>
    None = 0b_00000000_00000000_00000000_00000000
}

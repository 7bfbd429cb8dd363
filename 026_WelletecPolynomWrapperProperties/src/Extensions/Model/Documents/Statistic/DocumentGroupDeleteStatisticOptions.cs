using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.Statistic
{
    /// <summary>
    /// Статистические действия над документами.
    /// </summary>
    [Flags]
    public enum DocumentGroupDeleteStatisticOptions : uint
    {
        /// <summary>
        /// Нет операций.
        /// </summary>
        None = 0x00,

        /// <summary>
        /// Все операции.
        /// </summary>
        All = 0x00
    }
}

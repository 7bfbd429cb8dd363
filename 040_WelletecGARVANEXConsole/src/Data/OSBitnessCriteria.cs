using System.ComponentModel;

namespace Welletec.GARVANEX.Console.Data
{

    /// <summary>
    /// Критерии разрядности ОС обнаруженного оборудования
    /// </summary>
    public enum OSBitnessCriteria
    {

        /// <summary>
        /// X86
        /// </summary>
        [Description("X86")]
        o1 = 0,

        /// <summary>
        /// X64
        /// </summary>
        [Description("X64")]
        o2 = 1
    }
}

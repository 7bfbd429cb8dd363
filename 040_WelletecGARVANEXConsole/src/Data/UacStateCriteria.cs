using System.ComponentModel;

namespace Welletec.GARVANEX.Console.Data
{

    /// <summary>
    /// Критерии состояния UAC ОС обнаруженного оборудования
    /// </summary>
    public enum UacStateCriteria
    {

        /// <summary>
        /// включен
        /// </summary>
        [Description("включен")]
        o1 = 1,

        /// <summary>
        /// выключен
        /// </summary>
        [Description("выключен")]
        o2 = 0
    }
}

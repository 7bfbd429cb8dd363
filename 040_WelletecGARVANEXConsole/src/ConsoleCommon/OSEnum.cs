using System.ComponentModel;

namespace Welletec.GARVANEX.Console.ConsoleCommon
{

    /// <summary>
    /// Values skip numbers (0, 2, 4, 7), so don't renumber members or assume consecutive values.
    /// </summary>
    public enum OSEnum
    {

        [Description("Не определено")]
        none = 0,


        /// <summary>
        /// Семейство Microsoft Windows
        /// </summary>
        [Description("Windows")]
        Win32NT = 2,


        /// <summary>
        /// Семейство UNIX
        /// </summary>
        [Description("Linux")]
        Unix = 4,


        [Description("Другое")]
        Other = 7
    }
}

using System.ComponentModel;

namespace Welletec.GARVANEX.Console.Data
{
    /// <summary>
    /// Привилегии ifactory по выполнению действий с объектами
    /// </summary>
    public enum EMPOWERMENT
    {
        /// <summary>
        /// This is the only member and it is zero, so it is also the default value.
        /// </summary>
        [Description("Удаление задачи")]
        DeleteTask = 0
    }
}

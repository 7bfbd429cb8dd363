using System.ComponentModel;

namespace Welletec.GARVANEX.Console.Data
{

    /// <summary>
    /// Роли пользователя - administrator|manager|user
    /// </summary>
    public enum UserRole
    {

        /// <summary>
        /// Администратор
        /// </summary>
        [Description("Администратор")]
        garvanexRuler = 2,

        /// <summary>
        /// Инженер
        /// </summary>
        [Description("Инженер")]
        garvanexAdmin = 1,

        /// <summary>
        /// Чтение данных
        /// </summary>
        [Description("Чтение данных")]
        garvanexReader = 0
    }
}

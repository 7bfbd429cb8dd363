using System.ComponentModel;

namespace Welletec.GARVANEX.Console.Data
{
    /// <summary>
    /// Варианты отправки связренные с ключами для файла конфигурации
    /// </summary>
    public enum SendOptions
    {

        /// <summary>
        /// Никогда
        /// </summary>
        [Description("Никогда")]
        None = 0,

        /// <summary>
        /// Вручную
        /// </summary>
        [Description("Вручную")]
        Manual = 1,

        /// <summary>
        /// Автоматически
        /// </summary>
        [Description("Автоматически")]
        Immediately = 2,

        /// <summary>
        /// По расписанию
        /// </summary>
        [Description("По расписанию")]
        Shedule = 3
    }
}

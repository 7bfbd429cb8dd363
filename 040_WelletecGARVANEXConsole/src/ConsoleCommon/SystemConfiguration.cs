using System.ComponentModel;

namespace Welletec.GARVANEX.Console.ConsoleCommon
{

    /// <summary>
    /// Тип операционной системы
    /// </summary>
    public enum SystemConfiguration
    {

        /// <summary>
        /// Рабочая станция
        /// </summary>
        [Description("Рабочая станция")]
        o0 = 0,

        /// <summary>
        /// Рабочая станция в составе домена
        /// </summary>
        [Description("Рабочая станция в составе домена")]
        o1 = 1,

        /// <summary>
        /// Сервер
        /// </summary>
        [Description("Сервер")]
        o2 = 2,

        /// <summary>
        /// Сервер в составе домена
        /// </summary>
        [Description("Сервер в составе домена")]
        o3 = 3,

        /// <summary>
        /// Резервный контроллер домена
        /// </summary>
        [Description("Резервный контроллер домена")]
        o4 = 4,

        /// <summary>
        /// Основной контроллер домена
        /// </summary>
        [Description("Основной контроллер домена")]
        o5 = 5
    }
}

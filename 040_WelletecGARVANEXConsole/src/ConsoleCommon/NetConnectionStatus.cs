using System.ComponentModel;

namespace Welletec.GARVANEX.Console.ConsoleCommon
{

    /// <summary>
    /// Статус подключения
    /// </summary>
    public enum NetConnectionStatus
    {

        /// <summary>
        /// Отключено
        /// </summary>
        [Description("Отключено")]
        Disconnected = 0,

        /// <summary>
        /// Подключение
        /// </summary>
        [Description("Подключение")]
        Connecting = 1,

        /// <summary>
        /// Подключено
        /// </summary>
        [Description("Подключено")]
        Connected = 2,

        /// <summary>
        /// Отключение
        /// </summary>
        [Description("Отключение")]
        Disconnecting = 3,

        /// <summary>
        /// Оборудование не присутствует
        /// </summary>
        [Description("Оборудование не присутствует")]
        HardwareNotPresent = 4,

        /// <summary>
        /// Оборудование отключено
        /// </summary>
        [Description("Оборудование отключено")]
        HardwareDisabled = 5,

        /// <summary>
        /// Аппаратный сбой
        /// </summary>
        [Description("Аппаратный сбой")]
        HardwareMalfunction = 6,

        /// <summary>
        /// Носитель отключён
        /// </summary>
        [Description("Носитель отключён")]
        MediaDisconnected = 7,

        /// <summary>
        /// Аутентификация
        /// </summary>
        [Description("Аутентификация")]
        Authenticating = 8,

        /// <summary>
        /// Аутентификация удалась
        /// </summary>
        [Description("Аутентификация удалась")]
        AuthenticationSucceeded = 9,

        /// <summary>
        /// Ошибка аутентификации
        /// </summary>
        [Description("Ошибка аутентификации")]
        AuthenticationFailed = 10,

        /// <summary>
        /// Неправильный адрес
        /// </summary>
        [Description("Неправильный адрес")]
        InvalidAddress = 11,

        /// <summary>
        /// Требуются полномочия
        /// </summary>
        [Description("Требуются полномочия")]
        CredentialsRequired = 12
    }
}

using System.ComponentModel;

namespace Welletec.GARVANEX.Console.ConsoleCommon
{

    /// <summary>
    /// Видеоконтроллер (состояние устройства) список задач
    /// </summary>
    public enum VideoAvailability
    {

        /// <summary>
        /// Другое
        /// </summary>
        [Description("Другое")]
        Other = 1,

        /// <summary>
        /// Неизвестное состояние
        /// </summary>
        [Description("Неизвестное состояние")]
        Unknown = 2,

        /// <summary>
        /// Работает
        /// </summary>
        [Description("Работает")]
        RunningFullPower = 3,

        /// <summary>
        /// Предупреждения
        /// </summary>
        [Description("Предупреждения")]
        Warning = 4,

        /// <summary>
        /// Запущен тест
        /// </summary>
        [Description("Запущен тест")]
        InTest = 5,

        /// <summary>
        /// Неприменимо
        /// </summary>
        [Description("Неприменимо")]
        NotApplicable = 6,

        /// <summary>
        /// Выключен
        /// </summary>
        [Description("Выключен")]
        PowerOff = 7,

        /// <summary>
        /// Отключен
        /// </summary>
        [Description("Отключен")]
        OffLine = 8,

        /// <summary>
        /// Необязательный
        /// </summary>
        [Description("Необязательный")]
        OffDuty = 9,

        /// <summary>
        /// Деградировавший
        /// </summary>
        [Description("Деградировавший")]
        Degraded = 10,

        /// <summary>
        /// Не установлен
        /// </summary>
        [Description("Не установлен")]
        NotInstalled = 11,

        /// <summary>
        /// Ошибка установки
        /// </summary>
        [Description("Ошибка установки")]
        InstallError = 12,

        /// <summary>
        /// Неизвестный режим экономии энергии
        /// </summary>
        [Description("Неизвестный режим экономии энергии")]
        PowerSaveUnknown = 13,

        /// <summary>
        /// Низкий режим экономии энергии
        /// </summary>
        [Description("Низкий режим экономии энергии")]
        PowerSaveLowPowerMode = 14,

        /// <summary>
        /// В режиме сна
        /// </summary>
        [Description("В режиме сна")]
        PowerSaveStandby = 15,

        /// <summary>
        /// Режим включения/выключения
        /// </summary>
        [Description("Режим включения/выключения")]
        PowerCycle = 16,

        /// <summary>
        /// Предупредение в режиме экономии энергии
        /// </summary>
        [Description("Предупредение в режиме экономии энергии")]
        PowerSaveWarning = 17,

        /// <summary>
        /// На паузе
        /// </summary>
        [Description("На паузе")]
        Paused = 18,

        /// <summary>
        /// Не готов
        /// </summary>
        [Description("Не готов")]
        NotReady = 19,

        /// <summary>
        /// Не сконфигурирован
        /// </summary>
        [Description("Не сконфигурирован")]
        NotConfigured = 20,

        /// <summary>
        /// Переведён в пассивное состояние
        /// </summary>
        [Description("Переведён в пассивное состояние")]
        Quiesced = 21
    }
}

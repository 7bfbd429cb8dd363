using System.ComponentModel;

namespace Welletec.GARVANEX.Console.ConsoleCommon
{

    /// <summary>
    /// Рабочее состояние сетевого интерфейса
    /// </summary>
    public enum NetworkInterfaceOperationalStatus
    {

        /// <summary>
        /// Не определен
        /// </summary>
        [Description("Не определен")]
        Undefined = 0,

        /// <summary>
        /// Подключено
        /// </summary>
        [Description("Подключено")]
        Up = 1,

        /// <summary>
        /// Отключено
        /// </summary>
        [Description("Отключено")]
        Down = 2,

        /// <summary>
        /// Тестирование
        /// </summary>
        [Description("Тестирование")]
        Testing = 3,

        /// <summary>
        /// Статус неизвестен
        /// </summary>
        [Description("Статус неизвестен")]
        Unknown = 4,

        /// <summary>
        /// Ожидание внешнего события
        /// </summary>
        [Description("Ожидание внешнего события")]
        Dormant = 5,

        /// <summary>
        /// Отсутствует аппаратный компонент
        /// </summary>
        [Description("Отсутствует аппаратный компонент")]
        NotPresent = 6,

        /// <summary>
        /// Передача данных невозможна
        /// </summary>
        [Description("Передача данных невозможна")]
        LowerLayerDown = 7
    }
}

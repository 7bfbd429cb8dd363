namespace Welletec.Reports.DataModels
{
    /// <summary>
    /// Настройки умножителей строки.
    /// </summary>
    internal class OutputModelRowMultiplierSettings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OutputModelRowMultiplierSettings"/> class.
        /// </summary>
        public OutputModelRowMultiplierSettings()
        {
            // The default is a constant multiplier of 1, so each row appears once.
            AttributeName = string.Empty;
            ValueType = RowMultiplierValueType.Constant;
            Value = 1;
            // The script starts empty; the summary comment says automatic handling applies when
            // there is no function.
            Script = new ScriptFunction();
        }

        /// <summary>
        /// Gets/sets the AttributeName.
        /// </summary>
        public string AttributeName { get; set; }

        /// <summary>
        /// Script, выполняемый перед обработкой объекта при выводе.
        /// функция возвращает множитель (константу или количество для дублирования)
        /// Из скрипта можно обратиться к атрибутам дублируемого объекта
        /// Если функция отсутствует, то работает автоматика
        /// Получить объект можно через GetAttrObj(sAttrName).
        /// ВАЖНО! В качестве локальных объявлений понимаются только: var, let и const.
        /// </summary>
        public ScriptFunction Script { get; set; }

        /// <summary>
        /// Gets/sets the Value.
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// Gets/sets the ValueType.
        /// </summary>
        public RowMultiplierValueType ValueType { get; set; }
    }
}

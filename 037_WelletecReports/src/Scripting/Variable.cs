namespace Welletec.Reports.Scripting
{
    /// <summary>
    /// Представляет переменную окружения скрипта.
    /// </summary>
    public class Variable
    {
        #region Constructor
        /// <summary>
        /// Создаёт переменную окружения скрипта.
        /// </summary>
        /// <param name="name">Имя переменной.</param>
        public Variable(string name)
        {
            // Empty and whitespace names are rejected because the name becomes a C# field
            // identifier in generated code.
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(name));

            this.Name = name;
            // The default type object accepts any value Create assigns through reflection.
            this.Type = "object";
            this.Value = null;
        }
        #endregion
        #region Public properties
        /// <summary>
        /// Возвращает название, которое используется для идентификации переменной.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Возвращает или задаёт тип переменной.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Возвращает или задаёт значение переменной.
        /// </summary>
        public object Value { get; set; }
        #endregion
    }
}

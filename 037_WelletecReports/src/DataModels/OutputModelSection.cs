namespace Welletec.Reports.DataModels
{
    /// <summary>
    /// Раздел модели вывода.
    /// </summary>
    internal class OutputModelSection
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OutputModelSection"/> class.
        /// </summary>
        public OutputModelSection()
        {
            // A section starts with an empty expression and two empty tables.
            Expression = string.Empty;
            MainTable = new OutputModelSectionTable();
            AfterChildrenTable = new OutputModelSectionTable();
            BeforeObjectProcessingScript = new ScriptFunction();
            AfterObjectProcessingScript = new ScriptFunction();
            // Sections may break by default.
            IsUnbreakable = false;
        }

        /// <summary>
        /// Gets/sets the expression.
        /// </summary>
        public string Expression { get; set; } = default!;

        /// <summary>
        /// Таблица основного блока.
        /// </summary>
        public OutputModelSectionTable MainTable { get; set; } = default!;

        /// <summary>
        /// Таблица после списка дочерних объектов (пустая или завершения списка).
        /// </summary>
        public OutputModelSectionTable AfterChildrenTable { get; set; } = default!;
            
        /// <summary>
        /// Script, выполняемый перед обработкой объекта при выводе.
        /// </summary>
        public ScriptFunction BeforeObjectProcessingScript { get; set; } = default!;

        /// <summary>
        /// Script, выполняемый после обработкой объекта при выводе.
        /// </summary>
        public ScriptFunction AfterObjectProcessingScript { get; set; } = default!;

        /// <summary>
        /// Gets/sets a value indicating whether the section is unbreakable.
        /// </summary>
        public bool IsUnbreakable { get; set; } = default!;
    }
}

using System;
using System.Collections.Generic;

namespace Welletec.Reports.DataModels
{
    /// <summary>
    /// Модель вывода.
    /// </summary>
    internal class OutputModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OutputModel"/> class.
        /// </summary>
        public OutputModel()
        {
            // Each new model gets a unique Id. Every script hook starts out empty, never null.
            Id = Guid.NewGuid();
            Name = string.Empty;
            Sections = new List<OutputModelSection>();
            // Output areas are referenced by Guid, not held as objects.
            OutputAreas = new List<Guid>();
            // Each model gets its own numerator with the default settings.
            Numerator = new Numerator();
            BeforeFillDataLayerScript = new ScriptFunction();
            AfterFillDataLayerScript = new ScriptFunction();
            BeforeObjectProcessingScript = new ScriptFunction();
            AfterObjectProcessingScript = new ScriptFunction();
            BeforeOutputObjectScript = new ScriptFunction();
            AfterOutputObjectScript = new ScriptFunction();
            BeforeFillReportTableScript = new ScriptFunction();
            AfterFillReportTableScript = new ScriptFunction();
            BeforeFillReportTableRowScript = new ScriptFunction();
            AfterFillReportTableRowScript = new ScriptFunction();
        }

        /// <summary>
        /// Id.
        /// </summary>
        public Guid Id { get; set; } = default!;

        /// <summary>
        /// Name.
        /// </summary>
        public string Name { get; set; } = default!;

        /// <summary>
        /// Выходные Области.
        /// </summary>
        public List<Guid> OutputAreas { get; }

        /// <summary>
        /// Gets/sets the Numerator.
        /// </summary>
        public Numerator Numerator { get; set; } = default!;

        /// <summary>
        /// Script, выполняемый перед формированием слоя данных.
        /// </summary>
        public ScriptFunction BeforeFillDataLayerScript { get; set; } = default!;

        /// <summary>
        /// Script, выполняемый после формирования слоя данных.
        /// </summary>
        public ScriptFunction AfterFillDataLayerScript { get; set; } = default!;

        /// <summary>
        /// Script, выполняемый перед выводом объекта, исключающим вывод.
        /// </summary>
        public ScriptFunction BeforeObjectProcessingScript { get; set; } = default!;

        /// <summary>
        /// Script, выполняемый после выводом объекта, исключающим вывод.
        /// </summary>
        public ScriptFunction AfterObjectProcessingScript { get; set; } = default!;

        /// <summary>
        /// Script, выполняемый перед обработкой объекта при выводе.
        /// </summary>
        public ScriptFunction BeforeOutputObjectScript { get; set; } = default!;

        /// <summary>
        /// Script, выполняемый после обработкой объекта при выводе.
        /// </summary>
        public ScriptFunction AfterOutputObjectScript { get; set; } = default!;

        /// <summary>
        /// Script, выполняемый перед выводом объекта при выводе.
        /// </summary>
        public ScriptFunction BeforeFillReportTableScript { get; set; } = default!;

        /// <summary>
        /// Script, выполняемый после выводом объекта при выводе.
        /// </summary>
        public ScriptFunction AfterFillReportTableScript { get; set; } = default!;

        /// <summary>
        /// Script, выполняемый перед выводом строки в таблице.
        /// </summary>
        public ScriptFunction BeforeFillReportTableRowScript { get; set; } = default!;

        /// <summary>
        /// Script, выполняемый после выводом строки в таблице.
        /// </summary>
        public ScriptFunction AfterFillReportTableRowScript { get; set; } = default!;

        /// <summary>
        /// Список разделов.
        /// </summary>
        public List<OutputModelSection> Sections { get; }
    }
}

using System.Collections.Generic;

namespace Welletec.Reports.DataModels
{
    /// <summary>
    /// Represents a <see cref="DocumentTemplateData"/>.
    /// </summary>
    internal class DocumentTemplateData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentTemplateData"/> class.
        /// </summary>
        public DocumentTemplateData()
        {
            // Every script slot starts as an empty function object, never null.
            BeforeBuildScript = new ScriptFunction();
            AfterBuildScript = new ScriptFunction();
            RebuildProcessableTreeScript = new ScriptFunction();
            Attributes = new List<Attribute>();
            // Attributes can be replaced but OutputModels cannot, only changed in place.
            OutputModels = new List<OutputModel>();
        }

        /// <summary>
        /// Script, которому мы передаем документ, а получает модель данных, до построения.
        /// </summary>
        public ScriptFunction BeforeBuildScript { get; set; } = default!;

        /// <summary>
        /// Script, которому мы передаем модель данных,а получаем документ, после построения.
        /// </summary>
        public ScriptFunction AfterBuildScript { get; set; } = default!;

        /// <summary>
        /// Script, реализующий выбор модели обработки (вызов на каждый входной объект).
        /// </summary>
        public ScriptFunction RebuildProcessableTreeScript { get; set; } = default!;

        /// <summary>
        /// Список атрибутов.
        /// </summary>
        public List<Attribute> Attributes { get; set; } = default!;

        /// <summary>
        /// Список моделей вывода.
        /// </summary>
        public List<OutputModel> OutputModels { get; }
    }
}

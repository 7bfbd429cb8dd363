using Welletec.Reports.Builder.IO;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

using Welletec.ComplexValues;

namespace Welletec.Reports.Builder
{
    /// <summary>
    /// Обработчик события построения документа.
    /// </summary>
    public delegate void BeforeBuildDocumentEventHandler(ReportBuilder sender, BeforeBuildDocumentEventArgs args);
    /// <summary>
    /// Обработчик события перед заполнением страницы.
    /// </summary>
    public delegate void BeforeFillPageEventHandler(ReportBuilder sender, BeforeFillPageEventArgs args);
    /// <summary>
    /// Обработчик события после заполнения страницы.
    /// </summary>
    public delegate void AfterFillPageEventHandler(ReportBuilder sender, AfterFillPageEventArgs args);
    /// <summary>
    /// Методы, реализующие обработчик события.
    /// </summary>
    public delegate void ReportBuilderEventHandler(ReportBuilder sender, ReportBuilderEventArgs args);
    /// <summary>
    /// Обработчик события построителя документа.
    /// </summary>
    public delegate void DocumentBuilderEventHandler(ReportBuilder sender, DocumentBuilderEventArgs args);
    /// <summary>
    /// Обработчик события обработки компонента.
    /// </summary>
    public delegate void ObjectProcessingEventHandler(DocumentBuilder sender, ObjectProcessingEventArgs args);
    /// <summary>
    /// Обработчик события выходного потока.
    /// </summary>
    public delegate void OutputObjectEventHandler(DocumentBuilder sender, OutputObjectEventArgs args);
    /// <summary>
    /// Обработчик события перед заполнением таблицы отчета.
    /// </summary>
    public delegate void BeforeFillReportTableEventHandler(DocumentBuilder sender, BeforeFillReportTableEventArgs args);

    /// <summary>
    /// Обработчик события заполнения слоя данных.
    /// </summary>
    public delegate void FillDataLayerEventHandler(DocumentBuilder sender, FillDataLayerEventArgs args);

    /// <summary>
    /// Обработчик события после заполнения строки таблицы отчета.
    /// </summary>
    public delegate void FillReportTableRowEventHandler(DocumentBuilder sender, FillReportTableRowEventArgs args);

    /// <summary>
    /// Обработчик события после заполнения таблицы отчета
    /// </summary>
    public delegate void AfterFillReportTableEventHandler(DocumentBuilder sender, AfterFillReportTableEventArgs args);

    /// <summary>
    /// Состояние обработки компонента документа
    /// </summary>

    public enum ObjectProcessingState
    {
        /// <summary>
        /// Состояние неопределено
        /// </summary>
        None,

        /// <summary>
        /// Компонент обработан
        /// </summary>
        Processed,

        /// <summary>
        /// Компонент завершен
        /// </summary>
        Completed,
    }
}

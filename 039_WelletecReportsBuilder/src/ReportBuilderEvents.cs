/*
 * Declares the builder's public and internal events, together with the internal Raise methods that
 * fire them. Methods that take event args throw ArgumentNullException when the args are null. Most
 * Raise methods then run the configured script or scripts through the builder's ScriptEngine and
 * invoke the .NET event afterwards, so scripts always act before subscribers. Build-level events
 * pass the ReportBuilder as sender, while data-layer, object, table and row events pass
 * ReportBuilder.DocumentBuilder. Some steps also write an info message, either before or after the
 * handlers depending on the method.
 */
using Welletec.Reports;
using System;

namespace Welletec.Reports.Builder
{
    /// <summary>
    /// Содержит события конструктора отчета.
    /// </summary>
    public class ReportBuilderEvents
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ReportBuilderEvents"/>.
        /// </summary>
        /// <param name="reportBuilder">Конструктор отчета.</param>
        /// <exception cref="ArgumentNullException"><paramref name="reportBuilder"/> равен <c>null</c>.</exception>
        public ReportBuilderEvents(ReportBuilder reportBuilder)
        {
            // Every Raise method uses this builder to reach the script engine, logger,
            // configuration or document builder, or passes it as sender, so a null builder is
            // rejected here.
            ReportBuilder = reportBuilder ?? throw new ArgumentNullException(nameof(reportBuilder));
        }

        /// <summary>
        /// Вызывается после формирования отчета.
        /// </summary>
        public event ReportBuilderEventHandler AfterBuild;

        /// <summary>
        /// Вызывается перед подготовкой формирования отчета.
        /// </summary>
        public event ReportBuilderEventHandler BeforePrepareBuild;

        /// <summary>
        /// Вызывается после подготовки формирования отчета.
        /// </summary>
        public event ReportBuilderEventHandler AfterPrepareBuild;

        /// <summary>
        /// Вызывается перед формированием отчета.
        /// </summary>
        public event ReportBuilderEventHandler BeforeBuild;

        /// <summary>
        /// Вызывается при отмене формирования отчета.
        /// </summary>
        public event ReportBuilderEventHandler BuildCanceled;

        /// <summary>
        /// Вызывается после формирования документа.
        /// </summary>
        public event DocumentBuilderEventHandler AfterBuildDocument;

        /// <summary>
        /// Вызывается перед формированием документа.
        /// </summary>
        public event BeforeBuildDocumentEventHandler BeforeBuildDocument;

        /// <summary>
        /// Вызывается перед объединением сформированных документов в ведомость.
        /// </summary>
        public event ReportBuilderEventHandler BeforeDocumentsCombine;

        /// <summary>
        /// Вызывается после подготовки объединения сформированных документов в ведомость.
        /// </summary>
        public event ReportBuilderEventHandler AfterDocumentsCombine;

        /// <summary>
        /// Вызывается перед заполнением страницы.
        /// </summary>
        public event BeforeFillPageEventHandler BeforeFillPage;

        /// <summary>
        /// Вызывается после заполнения страницы.
        /// </summary>
        public event AfterFillPageEventHandler AfterFillPage;

        /// <summary>
        /// Вызывается перед заполнением слоя данных.
        /// </summary>
        public event FillDataLayerEventHandler BeforeFillDataLayer;

        /// <summary>
        /// Вызывается после заполнения слоя данных.
        /// </summary>
        public event FillDataLayerEventHandler AfterFillDataLayer;

        /// <summary>
        /// Вызывается перед обработкой объекта.
        /// </summary>
        public event ObjectProcessingEventHandler BeforeObjectProcessing;

        /// <summary>
        /// Вызывается после обработки объекта.
        /// </summary>
        public event ObjectProcessingEventHandler AfterObjectProcessing;

        /// <summary>
        /// Вызывается перед выводом объекта.
        /// </summary>
        public event OutputObjectEventHandler BeforeOutputObject;

        /// <summary>
        /// Вызывается после вывода объекта.
        /// </summary>
        public event OutputObjectEventHandler AfterOutputObject;

        /// <summary>
        /// Вызывается перед заполнением таблицы отчета.
        /// </summary>
        public event BeforeFillReportTableEventHandler BeforeFillReportTable;

        /// <summary>
        /// Вызывается после формирования таблицы отчета.
        /// </summary>
        public event AfterFillReportTableEventHandler AfterFillReportTable;

        /// <summary>
        /// Вызывается перед заполнением строки таблицы отчета.
        /// </summary>
        public event FillReportTableRowEventHandler BeforeFillReportTableRow;

        /// <summary>
        /// Вызывается после заполнения строки таблицы отчета.
        /// </summary>
        public event FillReportTableRowEventHandler AfterFillReportTableRow;

        /// <summary>
        /// Вызывается после формирования отчета на текущей итерации.
        /// </summary>
        internal event ReportBuilderEventHandler AfterIterativeBuild;


        /// <summary>
        /// Получает конструктор отчета.
        /// </summary>
        public ReportBuilder ReportBuilder { get; }

        /// <summary>
        /// The after-build script runs before subscribers. Unlike the before-build step, nothing is
        /// logged.
        /// </summary>
        internal void RaiseAfterBuildEvent()
        {
            ReportBuilder.ScriptEngine.Invoke(ReportBuilder.Configuration.AfterBuildScript);
            AfterBuild?.Invoke(ReportBuilder, new ReportBuilderEventArgs(ReportBuilder));
        }

        /// <summary>
        /// Preparation only logs and notifies subscribers; no configuration script is attached to
        /// it.
        /// </summary>
        internal void RaiseBeforePrepareBuildEvent()
        {
            ReportBuilder.Logger.Info(Resources.BeforePrepareBuild);

            BeforePrepareBuild?.Invoke(ReportBuilder, new ReportBuilderEventArgs(ReportBuilder));
        }

        /// <summary>
        /// Same pattern as the before-preparation step: log first, then notify, with no script.
        /// </summary>
        internal void RaiseAfterPrepareBuildEvent()
        {
            ReportBuilder.Logger.Info(Resources.AfterPrepareBuild);

            AfterPrepareBuild?.Invoke(ReportBuilder, new ReportBuilderEventArgs(ReportBuilder));
        }

        /// <summary>
        /// The message is logged before subscribers run, so it precedes anything they log.
        /// </summary>
        internal void RaiseBeforeDocumentsCombine()
        {
            ReportBuilder.Logger.Info(Resources.DocumentsCombine);

            BeforeDocumentsCombine?.Invoke(ReportBuilder, new ReportBuilderEventArgs(ReportBuilder));
        }

        /// <summary>
        /// Notifies subscribers only, with no logging and no script.
        /// </summary>
        internal void RaiseAfterDocumentsCombine()
        {
            AfterDocumentsCombine?.Invoke(ReportBuilder, new ReportBuilderEventArgs(ReportBuilder));
        }

        /// <summary>
        /// The order is: log the start, run the configured before-build script, then notify
        /// subscribers.
        /// </summary>
        internal void RaiseBeforeBuildEvent()
        {
            ReportBuilder.Logger.Info(Resources.ReportBuildStarted);

            ReportBuilder.ScriptEngine.Invoke(ReportBuilder.Configuration.BeforeBuildScript);

            BeforeBuild?.Invoke(ReportBuilder, new ReportBuilderEventArgs(ReportBuilder));
        }

        /// <summary>
        /// Logs the cancellation, runs the configured cancellation script, then notifies
        /// subscribers.
        /// </summary>
        internal void RaiseBuildCanceledEvent()
        {
            ReportBuilder.Logger.Info(Resources.ReportBuildCanceled);

            ReportBuilder.ScriptEngine.Invoke(ReportBuilder.Configuration.BuildCanceledScript);

            BuildCanceled?.Invoke(ReportBuilder, new ReportBuilderEventArgs(ReportBuilder));
        }

        internal void RaiseBeforeBuildDocument(BeforeBuildDocumentEventArgs args)
        {
            if (args == null)
                throw new ArgumentNullException(nameof(args));

            // The message is built from the template's description name and the main object's
            // name, so DocumentBuilder.Template and MainObject must both be set before this call.
            var message = string.Format(Resources.DocumentBuild, args.DocumentBuilder.Template.Description.Name, args.DocumentBuilder.MainObject.Name);
            ReportBuilder.Logger.Info(message);

            // The configuration-wide script runs before the template's own before-build script.
            // Both receive the same args instance, so the template script sees any changes the
            // first script made to it.
            ReportBuilder.ScriptEngine.Invoke(ReportBuilder.Configuration.BeforeBuildDocumentScript, args);
            ReportBuilder.ScriptEngine.Invoke(args.DocumentBuilder.Template.TemplateData.BeforeBuildScript, args);

            // Subscribers run after both scripts and receive the ReportBuilder as sender.
            BeforeBuildDocument?.Invoke(ReportBuilder, args);
        }

        internal void RaiseAfterBuildDocument(DocumentBuilderEventArgs args)
        {
            if (args == null)
                throw new ArgumentNullException(nameof(args));

            // Same order as before building: the configuration script first, then the template's
            // after-build script.
            ReportBuilder.ScriptEngine.Invoke(ReportBuilder.Configuration.AfterBuildDocumentScript, args);
            ReportBuilder.ScriptEngine.Invoke(args.DocumentBuilder.Template.TemplateData.AfterBuildScript, args);

            // DocumentDesignationsExtension subscribes here to fill doc_code values, so its
            // changes are made after both scripts have run.
            AfterBuildDocument?.Invoke(ReportBuilder, args);

            // The completion message is logged only after subscribers finish, whereas the start
            // message is logged before the scripts.
            ReportBuilder.Logger.Info(Resources.DocumentBuildComplete);
        }

        /// <summary>
        /// The page script is read from templatePage's TemplateData rather than from args, so both
        /// arguments must be non-null.
        /// </summary>
        internal void RaiseBeforeFillPage(BeforeFillPageEventArgs args, Page templatePage)
        {
            if (args == null)
                throw new ArgumentNullException(nameof(args));
            if (templatePage == null)
                throw new ArgumentNullException(nameof(templatePage));

            ReportBuilder.ScriptEngine.Invoke(templatePage.TemplateData.BeforeFillScript, args);

            // If the page script sets Handled, the .NET subscribers are skipped for this page. The
            // script itself always runs.
            if (!args.Handled)
                BeforeFillPage?.Invoke(ReportBuilder, args);
        }

        internal void RaiseAfterFillPage(AfterFillPageEventArgs args, Page templatePage)
        {
            if (args == null)
                throw new ArgumentNullException(nameof(args));
            if (templatePage == null)
                throw new ArgumentNullException(nameof(templatePage));

            ReportBuilder.ScriptEngine.Invoke(templatePage.TemplateData.AfterFillScript, args);

            // As with the before-fill step, a Handled flag set by the script keeps subscribers
            // from running.
            if (!args.Handled)
                AfterFillPage?.Invoke(ReportBuilder, args);
        }

        /// <summary>
        /// The data layer scripts come from args.Model, and subscribers receive
        /// ReportBuilder.DocumentBuilder as sender.
        /// </summary>
        internal void RaiseBeforeFillDataLayer(FillDataLayerEventArgs args)
        {
            if (args == null)
                throw new ArgumentNullException(nameof(args));

            ReportBuilder.ScriptEngine.Invoke(args.Model.BeforeFillDataLayerScript, args);

            BeforeFillDataLayer?.Invoke(ReportBuilder.DocumentBuilder, args);
        }

        internal void RaiseAfterFillDataLayer(FillDataLayerEventArgs args)
        {
            if (args == null)
                throw new ArgumentNullException(nameof(args));

            ReportBuilder.ScriptEngine.Invoke(args.Model.AfterFillDataLayerScript, args);

            AfterFillDataLayer?.Invoke(ReportBuilder.DocumentBuilder, args);
        }

        /// <summary>
        /// The script is taken from the output model of the table's data layer, so args.Table and
        /// its DataLayer must be set.
        /// </summary>
        internal void RaiseBeforeObjectProcessing(ObjectProcessingEventArgs args)
        {
            if (args == null)
                throw new ArgumentNullException(nameof(args));

            ReportBuilder.ScriptEngine.Invoke(
                args.Table.DataLayer.OutputModel.BeforeObjectProcessingScript,
                args);

            BeforeObjectProcessing?.Invoke(ReportBuilder.DocumentBuilder, args);
        }

        internal void RaiseAfterObjectProcessing(ObjectProcessingEventArgs args)
        {
            if (args == null)
                throw new ArgumentNullException(nameof(args));

            // Unlike the other Raise methods, an exception from the script or from a subscriber is
            // logged as an error and swallowed, so building continues. Once one handler throws,
            // later handlers in the invocation list do not run.
            try
            {
                ReportBuilder.ScriptEngine.Invoke(
                    args.Table.DataLayer.OutputModel.AfterObjectProcessingScript,
                    args);
                AfterObjectProcessing?.Invoke(ReportBuilder.DocumentBuilder, args);
            }
            catch (Exception exception)
            {
                ReportBuilder.Logger.Error(exception);
            }
        }

        /// <summary>
        /// Output-object scripts are reached through the intermediate table's data layer.
        /// </summary>
        internal void RaiseBeforeOutputObject(OutputObjectEventArgs args)
        {
            if (args == null)
                throw new ArgumentNullException(nameof(args));

            ReportBuilder.ScriptEngine.Invoke(
                args.IntermediateTable.DataLayer.OutputModel.BeforeOutputObjectScript,
                args);

            BeforeOutputObject?.Invoke(ReportBuilder.DocumentBuilder, args);
        }

        /// <summary>
        /// Mirrors the before-output step: same script source, same sender.
        /// </summary>
        internal void RaiseAfterOutputObject(OutputObjectEventArgs args)
        {
            if (args == null)
                throw new ArgumentNullException(nameof(args));

            ReportBuilder.ScriptEngine.Invoke(
                args.IntermediateTable.DataLayer.OutputModel.AfterOutputObjectScript,
                args);

            AfterOutputObject?.Invoke(ReportBuilder.DocumentBuilder, args);
        }

        /// <summary>
        /// Report-table scripts come directly from the output model of args.DataLayer.
        /// </summary>
        internal void RaiseBeforeFillReportTable(BeforeFillReportTableEventArgs args)
        {
            if (args == null)
                throw new ArgumentNullException(nameof(args));

            ReportBuilder.ScriptEngine.Invoke(
                args.DataLayer.OutputModel.BeforeFillReportTableScript,
                args);

            BeforeFillReportTable?.Invoke(ReportBuilder.DocumentBuilder, args);
        }

        internal void RaiseAfterFillReportTable(AfterFillReportTableEventArgs args)
        {
            if (args == null)
                throw new ArgumentNullException(nameof(args));

            ReportBuilder.ScriptEngine.Invoke(
                args.DataLayer.OutputModel.AfterFillReportTableScript,
                args);

            AfterFillReportTable?.Invoke(ReportBuilder.DocumentBuilder, args);
        }

        /// <summary>
        /// Row events reach the script through the row's table, then its data layer and output
        /// model, so every link in that chain must be set.
        /// </summary>
        internal void RaiseBeforeFillReportTableRow(FillReportTableRowEventArgs args)
        {
            if (args == null)
                throw new ArgumentNullException(nameof(args));

            ReportBuilder.ScriptEngine.Invoke(
                args.IntermediateTableRow.Table.DataLayer.OutputModel.BeforeFillReportTableRowScript,
                args);

            BeforeFillReportTableRow?.Invoke(ReportBuilder.DocumentBuilder, args);
        }

        internal void RaiseAfterFillReportTableRow(FillReportTableRowEventArgs args)
        {
            if (args == null)
                throw new ArgumentNullException(nameof(args));

            ReportBuilder.ScriptEngine.Invoke(
                args.IntermediateTableRow.Table.DataLayer.OutputModel.AfterFillReportTableRowScript,
                args);

            AfterFillReportTableRow?.Invoke(ReportBuilder.DocumentBuilder, args);
        }

        /// <summary>
        /// No logging or script is involved. LoggingNonOriginalPagesExtension subscribes to this
        /// internal event to log non-unchanged pages after each iteration.
        /// </summary>
        internal void RaiseAfterIterativeBuildEvent()
        {
            AfterIterativeBuild?.Invoke(ReportBuilder, new ReportBuilderEventArgs(ReportBuilder));
        }
    }
}

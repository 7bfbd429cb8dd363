using Welletec.Reports;
using System;

namespace Welletec.Reports.Builder
{
    /// <summary>
    /// Содержит расширения конструктора отчета.
    /// </summary>
    public class ReportBuilderExtensions
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ReportBuilderExtensions"/>.
        /// </summary>
        /// <param name="reportBuilder">Конструктор отчета.</param>
        /// <exception cref="ArgumentNullException"><paramref name="reportBuilder"/> равен <c>null</c>.</exception>
        internal ReportBuilderExtensions(ReportBuilder reportBuilder)
        {
            // Every extension below takes the builder in its constructor, and several subscribe to
            // its events there, so it must be non-null before any are created.
            if (reportBuilder == null)
                throw new ArgumentNullException(nameof(reportBuilder));

            // Creation order matters: DocumentDesignationsExtension and
            // LoggingNonOriginalPagesExtension subscribe to builder events in their constructors,
            // and handlers run in subscription order.
            TechEngineeringChangesExtension = new TechEngineeringChangesExtension(reportBuilder);
            IterativeBuildingExtension = new IterativeBuildingExtension(reportBuilder);
            TechDocumentsListExtension = new TechDocumentsListExtension(reportBuilder);
            PagesMinimizationExtension = new PagesMinimizationExtension(reportBuilder);
            _ChangesListBuilderHelper = new ChangesListBuilderHelper(reportBuilder);
            DocumentDesignationsExtension = new DocumentDesignationsExtension(reportBuilder);
            LoggingNonOriginalPagesExtension = new LoggingNonOriginalPagesExtension(reportBuilder);
        }

        /// <summary>
        /// Получает расширение конструктора отчета для работы с изменениями технического учета.
        /// </summary>
        public TechEngineeringChangesExtension TechEngineeringChangesExtension { get; }

        /// <summary>
        /// Получает расширение конструктора отчета для работы со списком технических документов.
        /// </summary>
        public TechDocumentsListExtension TechDocumentsListExtension { get; }

        /// <summary>
        /// Получает расширение конструктора отчета для работы с минимизациями.
        /// </summary>
        public PagesMinimizationExtension PagesMinimizationExtension { get; }

        /// <summary>
        /// Получает расширение конструктора отчета для работы с обозначениями документов.
        /// </summary>
        public DocumentDesignationsExtension DocumentDesignationsExtension { get; }

        internal IterativeBuildingExtension IterativeBuildingExtension { get; }
        private LoggingNonOriginalPagesExtension LoggingNonOriginalPagesExtension { get; }

        private ChangesListBuilderHelper _ChangesListBuilderHelper { get; }

        /// <summary>
        /// Only four extensions take part in preparation; iterative building, document list and the
        /// changes list helper are not prepared here.
        /// </summary>
        internal void PrepareBuild(ExtensionsContext context)
        {
            // Changes data is prepared first, ahead of the page logging that later reads its
            // PreviousEssentials.
            TechEngineeringChangesExtension.PrepareBuild(context);
            PagesMinimizationExtension.PrepareBuild(context);
            DocumentDesignationsExtension.PrepareBuild(context);
            LoggingNonOriginalPagesExtension.PrepareBuild(context);
        }
    }
}

/*
 * Keeps a snapshot of the builder's reports and matched pages taken from the last completed
 * iteration, along with a fixed iteration limit, and exposes both read-only.
 */
using Welletec.Reports;
using Welletec.Reports.Builder;
using System;
using System.Collections.Generic;

namespace Welletec.Reports.Builder
{
    internal class IterativeBuildingExtension
    {
        private const int MAX_BUILD_ITERATIONS_COUNT = 10;

        private readonly ReportBuilder _ReportBuilder;
        private readonly List<Document> _PreviousIterationReports;
        private readonly List<MatchedPage> _PreviousIterationMatchedPages;

        internal IterativeBuildingExtension(ReportBuilder reportBuilder)
        {
            _ReportBuilder = reportBuilder ?? throw new ArgumentNullException(nameof(reportBuilder));
            _PreviousIterationReports = new List<Document>();
            _PreviousIterationMatchedPages = new List<MatchedPage>();

            // Set once here from the constant 10; this class never assigns the private setter
            // anywhere else.
            MaxBuildIterationsCount = MAX_BUILD_ITERATIONS_COUNT;
        }

        public int MaxBuildIterationsCount { get; private set; }

        public IReadOnlyList<Document> PreviousIterationReports => _PreviousIterationReports.AsReadOnly();

        public IReadOnlyList<MatchedPage> PreviousIterationMatchedPages => _PreviousIterationMatchedPages.AsReadOnly();

        /// <summary>
        /// Replaces the snapshot with the builder's current Reports and MatchedPages. The lists
        /// hold the same element references, so only the collections are copied.
        /// </summary>
        public void FillFromReportBuilder()
        {
            _PreviousIterationReports.Clear();
            _PreviousIterationReports.AddRange(_ReportBuilder.Reports);

            _PreviousIterationMatchedPages.Clear();
            _PreviousIterationMatchedPages.AddRange(_ReportBuilder.MatchedPages);
        }
    }
}

/*
 * Holds a page's template settings: which base report and page index it draws from, its
 * attributes, and the scripts run before and after filling.
 */
using System;
using System.Collections.Generic;

namespace Welletec.Reports.DataModels
{
    internal class PageTemplateData
    {
        /// <summary>
        /// Leaves no reference property null: the name is empty, the list is empty, and each script
        /// object is new with its own Guid.
        /// </summary>
        public PageTemplateData()
        {
            BaseReport = string.Empty;
            Attributes = [];
            BeforeFillScript = new ScriptFunction();
            AfterFillScript = new ScriptFunction();
        }

        public Guid BaseReportId { get; set; }
        public string BaseReport { get; set; }
        public int BaseReportPageIndex { get; set; }
        public List<Attribute> Attributes { get; set; }
        public ScriptFunction BeforeFillScript { get; set; }
        public ScriptFunction AfterFillScript { get; set; }
    }
}

/*
 * Provides helpers used while building reports. They decide whether a template applies to a
 * processable object or is marked operational or meta, and turn an output area into a table on the
 * same page. They also measure the free space left in a text container, find the open changing
 * object and group matched pages that belong together. The static methods keep no state of their
 * own and work only on their arguments.
 */
using System;
using System.Linq;
using Welletec.Collections;
using Welletec.ComplexValues;

namespace Welletec.Reports.Builder
{
    public static class DocumentBuilderHelper
    {
        /// <summary>
        /// An object is excluded when its unused_reports set holds the template id itself, or the
        /// source id of the matching report object under its top-level ancestor; an object without
        /// a parent is excluded, and a missing or non-set attribute enables the template.
        /// </summary>
        public static bool IsTemplateEnabledForObject(this Document template, ProcessableObject obj)
        {
            if (template == null)
                throw new ArgumentNullException("template");
            if (obj == null)
                throw new ArgumentNullException("obj");
            if (obj.Parent == null)
                return false;
            if (!(obj.Attributes.Contains("unused_reports")))
                return true;
            IdentifiersSetValue identifiersSetValue = obj.Attributes["unused_reports"].Value as IdentifiersSetValue;
            if (identifiersSetValue == null)
                return true;
            if (identifiersSetValue.Contains(template.Id))
                return false;
            ProcessableObject parent = obj;
            // Climbs until the next parent is the root object or absent, so for root → A → B → obj
            // the search starts from A.
            while (parent.Parent != null && parent.Parent.Class != "root")
                parent = parent.Parent;
            // Format "N" gives 32 hex digits without hyphens, which is compared with the text of
            // each report object's reportid.
            string parsedTemplateId = template.Id.ToString("N");
            ProcessableObject rnObject = parent.Children.Where(item=> item.Class == "report").FirstOrDefault(item=>item.Attributes["reportid"].Value.ToString() == parsedTemplateId);
            if (rnObject == null)
                return true;
            return !identifiersSetValue.Contains(Guid.Parse(rnObject.SourceId));
        }

        public static bool IsTemplateOperational(this Document template)
        {
            if (template == null)
                throw new ArgumentNullException("template");

            Attribute isTemplateAttribute = template.Description.Attributes["IsOperational"];
            // A missing attribute, or one with another value type, counts as not operational.
            if (isTemplateAttribute == null || isTemplateAttribute.ValueType != AttributeValueType.Boolean)
                return false;
            return (bool)isTemplateAttribute.Value;
        }

        public static bool IsMetaTemplate(Document template)
        {
            BooleanAttribute isMetaAttribute = template.Description.Attributes["IsMetaTemplate"] as BooleanAttribute;
            if (isMetaAttribute != null && (isMetaAttribute.Value is bool))
                return (bool)isMetaAttribute.Value;
            return false;
        }

        /// <summary>
        /// Builds a table on the output area's page with the same name, bounds, columns and rows,
        /// removes the output area, and copies its BordersStyle if present; returns null for null
        /// input.
        /// </summary>
        public static Table ReplaceOutputAreaToTable(OutputArea outputArea)
        {
            if (outputArea == null)
            {
                return null;
            }

            Page page = outputArea.Page;
            Table table = page.Elements.Add<Table>();

            table.Name = outputArea.Name;
            table.BeginPoint = outputArea.BeginPoint;
            table.EndPoint = outputArea.EndPoint;

            for (int col = 0; col < outputArea.Columns.Count; col++)
            {
                // The new table may already hold columns, so existing positions are overwritten
                // and only the rest are appended; rows are handled the same way.
                if (table.Columns.Count > col)
                {
                    table.SetColumn(col, outputArea.Columns[col]);
                }
                else
                {
                    table.AddColumn(outputArea.Columns[col]);
                }
            }

            for (int row = 0; row < outputArea.Rows.Count; row++)
            {
                if (table.Rows.Count > row)
                {
                    table.SetRow(row, outputArea.Rows[row]);
                }
                else
                {
                    table.AddRow(outputArea.Rows[row]);
                }
            }

            page.Elements.Remove(outputArea);
            if (!outputArea.Attributes.Contains("BordersStyle"))
            {
                return table;
            }

            if (!table.Attributes.Contains("BordersStyle"))
            {
                // The attribute is created as UInt before the value is assigned.
                table.Attributes.Add("BordersStyle", AttributeValueType.UInt);
            }

            table.Attributes["BordersStyle"].Value = outputArea.Attributes["BordersStyle"].Value;

            return table;
        }

        /// <summary>
        /// Width and height lose the text margins plus half of each border thickness, and height
        /// also loses the text already laid out. For example, 100×50 with margins of 2 and borders
        /// of 1 gives 95×45; lines of height 10 and 8 with a LineHeight of 12 count as 12+12, which
        /// leaves 95×21. The result can be negative.
        /// </summary>
        public static Size GetAvailableSpace(ITextContainer textContainer)
        {
            Thickness thickness;
            switch (textContainer)
            {
                case Rectangle rectangle: thickness = rectangle.BorderThickness; break;
                case TableCell cell:      thickness = cell.BorderThickness; break;
                default:                  thickness = Thickness.Empty; break;
            }

            Size size = textContainer.Size;

            double width = size.Width
                - (textContainer.Text.Margin.Left + textContainer.Text.Margin.Right + thickness.Left / 2.0 + thickness.Right / 2.0);

            double height = size.Height
                - (textContainer.Text.Margin.Top  + textContainer.Text.Margin.Bottom + thickness.Top / 2.0  + thickness.Bottom / 2.0);


            double linesHeightSum = 0;

            if (textContainer.Text.Lines.Any())
            {
                // Each line counts as at least LineHeight.
                linesHeightSum = textContainer.Text.Lines.Sum(line => Math.Max(line.Size.Height, textContainer.Text.LineHeight));
            }

            return new(width, height - linesHeightSum);
        }
        
        /// <summary>
        /// A null object, or a missing or non-boolean IsTtp value, gives false.
        /// </summary>
        public static bool IsTemplatedTechProcess(ProcessableObject obj) => obj?.Attributes["IsTtp"] is { Value: BooleanValue boolean } && boolean.Value;

        /// <summary>
        /// Of the changing objects whose changing_done is boolean false, returns the last one
        /// found, or null if there is none.
        /// </summary>
        internal static ProcessableObject GetActiveChanging(ProcessableObjectTree tree) 
            => tree.FindInstancesOf("changing").LastOrDefault(item => item.Attributes["changing_done"].Value is BooleanValue boolean && !boolean.Value);

        internal static System.Collections.Generic.IReadOnlyList<MatchedPage> GetRelatedPages(this Document report, System.Collections.Generic.IEnumerable<MatchedPage> matchedPages)
        {
            var rmPages = new System.Collections.Generic.List<MatchedPage>();
            // Pages before the first one belonging to the report are skipped. After it, pages are
            // collected while they belong to the report or relate to a page already collected, and
            // the first page that does neither ends the run. If no page belongs to the report, the
            // list is empty.
            foreach (MatchedPage matchedPage in matchedPages.SkipWhile(item=> !report.Pages.Contains(item.Page)))
            {
                if (!report.Pages.Contains(matchedPage.Page) && !rmPages.Any(item=> IsRelated(item.Essentials, matchedPage.Essentials)))
                    return rmPages;
                rmPages.Add(matchedPage);
            }
            return rmPages;
        }

        /// <summary>
        /// Keeps the essentials related to at least one matched page.
        /// </summary>
        internal static System.Collections.Generic.IEnumerable<IPageEssentials> GetRelatedPages(System.Collections.Generic.IReadOnlyList<MatchedPage> matchedPages, System.Collections.Generic.IEnumerable<IPageEssentials> pagesEssentials) =>
            pagesEssentials.Where(bannedPage=> matchedPages.Any(item=>IsRelated(bannedPage, item.Essentials)));

        private static bool IsRelated(IPageEssentials first, IPageEssentials second)
        {
            if (first == null || second == null)
                return false;

            // Related means the same instance, an equal ChangesListId, or a match by PagesMatcher
            // on template and id.
            return ReferenceEquals(first, second) ||
                first.ChangesListId.Equals(second.ChangesListId) ||
                PagesMatcher.IsMatchedByTemplateAndId(first, second);
        }
    }
}

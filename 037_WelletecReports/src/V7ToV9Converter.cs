/*
 * Converts documents from the DataModelsV7 model into the DataModels model. Pages, graphic
 * elements, table grids, scripts and data-source bindings are mapped one by one, and substitution
 * blocks become output models with output areas. ConvertDocument handles one in-memory document.
 * ConvertTemplates reads a batch of compound-file templates, converts them all, and then links
 * substitution blocks across templates through base-report page chains before serialising each
 * result. In both paths, pages keep their original order so indexes match, and output areas are
 * built in V7 coordinates. Only after that does NormalisePageElementsBounds flip every element's Y
 * against the page height.
 */
using Welletec.Extensions;
using Welletec.Reports.DataModels;
using Welletec.Reports.IO;
using OpenMcdf;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Welletec.Reports.DataModels
{
    internal static class V7ToV9Converter
    {
        /// <summary>
        /// ReplaceAutoProjectFontInText matches against this font name while ignoring case and
        /// symbols, so variants that differ only in spacing or punctuation are also replaced with
        /// the default font.
        /// </summary>
        private const string AUTOPROJECT_FONT_NAME = "Autoproject GOST Type A";

        /// <summary>
        /// Maps the NextSource of a "#system" binding to the marker name that is added to a
        /// rectangle or cell in place of an Ocl attribute. Lookups use exact, case-sensitive keys,
        /// so any other "#system" source falls through to ConvertDataSourcesToOcl, which returns
        /// NextSource unchanged.
        /// </summary>
        private static Dictionary<string, string> _SystemMarkers = new Dictionary<string, string>
        {
            { "#page_no", "page_no" },
            { "#skv_no", "skv_no" },
            { "#total_skv", "total_skv" },
            { "#total_pages", "total_pages" },
            { "#doc_code", "doc_code" }
        };

        #region Private classes

        /// <summary>
        /// Bundles one substitution block with the V7 template and page that contain it. The
        /// multi-template conversion uses it to group similar blocks and to record where the
        /// matching table was found.
        /// </summary>
        private sealed class SubstBlockData
        {
            /// <summary>
            /// Owning V7 template. Pages.IndexOf(Page) on it gives the index of the matching
            /// converted page, because pages are converted in order.
            /// </summary>
            public DataModelsV7.Document Template { get; set; }
            /// <summary>
            /// The page whose Items list contains SubstBlock.
            /// </summary>
            public DataModelsV7.Page Page { get; set; }
            public DataModelsV7.SubstitutionsBlock SubstBlock { get; set; }
            /// <summary>
            /// Location of the table that gives this block its column layout. It stays null when
            /// neither the block's page nor any base page has a matching table, and a fresh output
            /// area is then drawn from the block's own bounds.
            /// </summary>
            public SubstBlockOutputData OutputData { get; set; }
        }

        /// <summary>
        /// Where a matching table was found. Because the search follows BaseReport links, Template
        /// and Page here can belong to a different template than those in SubstBlockData.
        /// </summary>
        private sealed class SubstBlockOutputData
        {
            /// <summary>
            /// Template that contains Page. ConvertSubstBlocksToOutputModels finds its
            /// TemplateDescription by comparing dictionary values by reference, which gives it the
            /// converted document.
            /// </summary>
            public DataModelsV7.Document Template { get; set; }
            public DataModelsV7.Page Page { get; set; }
            /// <summary>
            /// The table whose column widths define the section grid; it is later replaced on its
            /// page by an output area with the same Id.
            /// </summary>
            public DataModelsV7.Table Table { get; set; }
        }

        #endregion Private classes

        /// <summary>
        /// Converts one V7 document. isReport selects between two outputs: report output carries
        /// raw data-source attributes and no template data, while template output carries OCL
        /// bindings, commented scripts and output models. The report path normalises coordinates
        /// and returns early, so no document scripts, attributes or output models are produced for
        /// reports.
        /// </summary>
        public static DataModels.Document ConvertDocument(DataModelsV7.Document document, bool isReport)
        {
            // One files manager is shared by every page, so images from all pages end up in a
            // single FilesManager data model on the document.
            Welletec.Reports.FilesManager filesManager = new Welletec.Reports.FilesManager();

            DataModels.Document newDocument = new DataModels.Document();
            newDocument.Description = CreateDocumentDescription(document, isReport);
            // For operational templates every page is flagged before conversion, which mutates the
            // input document. CreatePage passes page.IsOperational into CreatePageElements, where
            // it makes ConvertDataSourcesToOcl wrap bindings of certain objects in parent
            // expressions.
            if (!isReport && document.IsOperational)
            {
                foreach (DataModelsV7.Page page in document.Pages)
                    page.IsOperational = true;
            }
            // Pages are converted in their original order. ConvertSubstBlocksToOutputModels relies
            // on this when it maps an old page to its new page by the same index.
            newDocument.Pages.AddRange(document.Pages.Select(item => CreatePage(item, isReport, filesManager)));
            // This value serves the report path, which returns below; the template path assigns it
            // again at the end.
            newDocument.FilesManager = filesManager.ToDataModel();

            if (isReport)
            {
                foreach (Page page in newDocument.Pages)
                    NormalisePageElementsBounds(page);
                return newDocument;
            }

            // Document-level V7 scripts are carried over only as commented-out lines; the
            // before-build script is declared to return int.
            newDocument.TemplateData = new DocumentTemplateData
            {
                BeforeBuildScript = { Body = CommentVBSScript(document.BeforeBuildScript), ReturnType = "int" },
                AfterBuildScript = { Body = CommentVBSScript(document.AfterBuildScript) },
            };
            newDocument.TemplateData.Attributes = document.Attributes;
            // This must run before normalisation. Output areas are created in V7 coordinates and
            // matched to V7 tables by Id and position, and the loop below then flips them together
            // with all other elements.
            ConvertSubstBlocksToOutputModels(document, newDocument);
            foreach (Page page in newDocument.Pages)
                NormalisePageElementsBounds(page);

            // This runs only after output models exist, so MigrateDseComments can find a "dse"
            // section that has a comments cell.
            if (document.Attributes.Any(i => i.Name == "show_dsecomments"))
                MigrateDseComments(newDocument, "show_dsecomments");

            // An ExternalId becomes the document Id via Globals.StringIdToGuid; without one, the
            // Id keeps whatever value DataModels.Document starts with.
            if (!string.IsNullOrEmpty(document.ExternalId))
                newDocument.Id = Globals.StringIdToGuid(document.ExternalId);

            newDocument.FilesManager = filesManager.ToDataModel();
            return newDocument;
        }

        /// <summary>
        /// Converts a batch of V7 templates stored as compound files. The phases run in strict
        /// order over the whole batch: load all, convert all, link substitution blocks (which may
        /// point into other templates through base reports), normalise coordinates, then serialise.
        /// A template that fails to load or convert is logged and left out, and later phases see
        /// only the rest. The result holds one loaded Document per converted template.
        /// </summary>
        public static IReadOnlyList<Welletec.Reports.Document> ConvertTemplates(LoggerBase logger, IEnumerable<TemplateDescription> oldTemplatesDescriptions)
        {
            // Loaded V7 documents keyed by their description. convertedDocuments uses the same
            // keys, so ConvertSubstBlocksToOutputModels can pair each old template with its
            // converted one.
            Dictionary<TemplateDescription, DataModelsV7.Document> documents = new Dictionary<TemplateDescription, DataModelsV7.Document>();
            // Maps template names to Ids so page BaseReport names can be resolved. When two
            // templates share a name, the first one read wins.
            Dictionary<string, Guid> pairNameAndId = new Dictionary<string, Guid>();
            // Filled only for templates whose conversion finishes without an exception.
            Dictionary<TemplateDescription, DataModels.Document> convertedDocuments = new Dictionary<TemplateDescription, DataModels.Document>();

            #region Load old templates
            logger?.Trace("Загрузка шаблонов прошлой версии.");

            foreach (TemplateDescription templateDescription in oldTemplatesDescriptions)
            {
                try
                {
                    // The content is opened as a compound (structured storage) file with OpenMcdf.
                    // The three nested using blocks dispose the reader, the storage and the stream
                    // in reverse order.
                    using (MemoryStream stream = new MemoryStream(templateDescription.Content))
                    using (RootStorage compoundFile = RootStorage.Open(stream))
                    using (CompoundFileReader fileReader = new CompoundFileReader(compoundFile))
                    {
                        // Dictionary.Add throws if the key is already present. Like a read error,
                        // that lands in the catch, and the template is skipped with a logged
                        // message.
                        documents.Add(templateDescription, fileReader.ReadOldDocument());
                        if (!pairNameAndId.ContainsKey(templateDescription.Name))
                            pairNameAndId.Add(templateDescription.Name, templateDescription.Id);
                    }
                }
                catch (Exception ex)
                {
                    logger?.Error($"Не удалось загрузить шаблон {templateDescription.Name}.", ex.Message);
                }
            }

            logger?.Trace("Загрузка шаблонов прошлой версии.", "Complete");
            #endregion Load old templates

            #region Convert to new model
            logger?.Trace("Конвертация шаблонов в новую версию.");

            foreach (var template in documents)
            {
                try
                {
                    TemplateDescription templateDescription = template.Key;
                    DataModelsV7.Document oldDocument = template.Value;

                    // Each template gets its own files manager, whereas all pages of one template
                    // share it.
                    Welletec.Reports.FilesManager filesManager = new Welletec.Reports.FilesManager();

                    DataModels.Document newDocument = new DataModels.Document();
                    // The description's Id and Name replace the values derived from the V7
                    // document; ExternalId is still copied into the description.
                    newDocument.Id = templateDescription.Id;
                    newDocument.Description = CreateDocumentDescription(oldDocument, false);
                    newDocument.Description.DocumentId = templateDescription.Id;
                    newDocument.Description.Name = templateDescription.Name;
                    // isReport is false here, so every page gets PageTemplateData whose BaseReport
                    // has a trailing ".vrp" removed; that keeps it comparable with description
                    // names.
                    newDocument.Pages.AddRange(oldDocument.Pages.Select(item => CreatePage(item, false, filesManager)));
                    // Links each page to its base template by name. A name that matches no loaded
                    // template leaves BaseReportId unset.
                    foreach (Page page in newDocument.Pages.Where(i => !string.IsNullOrWhiteSpace(i.TemplateData.BaseReport)))
                    {
                        if (pairNameAndId.TryGetValue(page.TemplateData.BaseReport, out Guid id))
                            page.TemplateData.BaseReportId = id;
                    }

                    newDocument.TemplateData = new DocumentTemplateData
                    {
                        BeforeBuildScript = { Body = CommentVBSScript(oldDocument.BeforeBuildScript), ReturnType = "int" },
                        AfterBuildScript = { Body = CommentVBSScript(oldDocument.AfterBuildScript) },
                        Attributes = oldDocument.Attributes
                    };
                    //Старые пользовательские атрибуты
                    templateDescription.Caption = newDocument.Description.Attributes.FirstOrDefault(i => i.Name == "Caption")?.Value.ToString();
                    // Caption and Code are written back into the caller's TemplateDescription
                    // objects. They come from the system attributes that CreateDocumentDescription
                    // filled from the V7 document's Name and Code.
                    templateDescription.Code = newDocument.Description.Attributes.FirstOrDefault(i => i.Name == "Code")?.Value.ToString();
                    // When the description is not of template type, page, rectangle and table-cell
                    // template data are replaced with fresh objects and the type is set to
                    // Template.
                    if (newDocument.Description.Type != DocumentType.Template)
                    {
                        newDocument.Description.Type = DocumentType.Template;
                        foreach (var newPage in newDocument.Pages)
                        {
                            newPage.TemplateData = new PageTemplateData();
                            foreach (var element in newPage.Elements)
                            {
                                if (element is DataModels.Rectangle rect)
                                {
                                    rect.TemplateData = new RectangleTemplateData();
                                    continue;
                                }
                                if (element is Table table)
                                {
                                    foreach (var cell in table.Cells.SelectMany(row => row))
                                    {
                                        cell.TemplateData = new TableCellTemplateData();
                                    }
                                }
                            }
                        }
                    }
                    // Taken after all pages are created, so the data model includes every image
                    // added by CreatePageElements.
                    newDocument.FilesManager = filesManager.ToDataModel();
                    convertedDocuments.Add(templateDescription, newDocument);
                }
                catch (Exception ex)
                {
                    logger?.Error($"Не удалось конвертировать шаблон {template.Value.Name}.", ex.Message);
                }
            }

            logger?.Trace("Конвертация шаблонов в новую версию.", "Complete");
            #endregion Convert to new model

            #region Convert subst blocks to output models
            logger?.Trace("Конвертация блоков подстановок в модели вывода.");

            // Runs before normalisation for the same reason as in ConvertDocument. In addition,
            // IsSubstBlockOutputArea compares V7 block corners with output area corners, and these
            // agree only while both are still in V7 coordinates.
            ConvertSubstBlocksToOutputModels(documents, convertedDocuments, logger);

            logger?.Trace("Конвертация блоков подстановок в модели вывода.", "Complete");
            #endregion Convert subst blocks to output models

            #region Normalize
            logger?.Trace("Нормализация координат элементов шаблонов.");

            // Each template is normalised separately; an exception skips only the remaining pages
            // of that template.
            foreach (DataModels.Document newDocument in convertedDocuments.Values)
            {
                try
                {
                    foreach (DataModels.Page newPage in newDocument.Pages)
                        NormalisePageElementsBounds(newPage);
                }
                catch (Exception ex)
                {
                    logger?.Error($"Не удалось провести нормализацию координат элементов в шаблоне {newDocument.Description.Name}.", ex.Message);
                }
            }

            logger?.Trace("Нормализация координат элементов шаблонов.", "Complete");
            #endregion Normalize

            // Each converted document is written to an in-memory zip and read back with
            // Document.Load, as the trailing comment notes.
            List<Welletec.Reports.Document> updatedDocuments = new List<Welletec.Reports.Document>();
            foreach (DataModels.Document newDocument in convertedDocuments.Values)
            {
                using (var ms = new MemoryStream())
                {
                    // leaveOpen is true so ms survives disposal of the archive. The archive must
                    // be disposed before reading, because a zip archive is complete only once it
                    // is closed.
                    using (var zip = new System.IO.Compression.ZipArchive(ms, System.IO.Compression.ZipArchiveMode.Create, true))
                    using (var fileWriter = new ZipFileWriter(zip))
                    {
                        fileWriter.Write(newDocument);
                    }

                    // Rewinds the stream so Load reads from the first byte that the writer
                    // produced.
                    ms.Seek(0, SeekOrigin.Begin);
                    var updatedDocument = Welletec.Reports.Document.Load(ms); //Обновить данные по шаблонным блокам
                    updatedDocuments.Add(updatedDocument);
                }
            }

            return updatedDocuments;
        }

        /// <summary>
        /// Builds a description whose system attributes are all editable (IsReadOnly false). The V7
        /// field Standart is published under the name "Standard". IsMetaTemplate is true only when
        /// the V7 Type equals one of the two literal values compared on that line.
        /// </summary>
        private static DataModels.DocumentDescription CreateDocumentDescription(DataModelsV7.Document oldDocument, bool isReport)
        {
            DataModels.DocumentDescription newDocumentDescription = new DataModels.DocumentDescription();
            newDocumentDescription.ExternalId = oldDocument.ExternalId;
            newDocumentDescription.Type = isReport ? DocumentType.Report : DocumentType.Template;
            newDocumentDescription.Attributes.Add(new DataModels.Attribute { Name = "Caption", ValueType = AttributeValueType.String, Value = oldDocument.Name, IsReadOnly = false, IsSystem = true });
            newDocumentDescription.Attributes.Add(new DataModels.Attribute { Name = "IsOperational", ValueType = AttributeValueType.Boolean, Value = oldDocument.IsOperational, IsReadOnly = false, IsSystem = true });
            newDocumentDescription.Attributes.Add(new DataModels.Attribute { Name = "Code", ValueType = AttributeValueType.String, Value = oldDocument.Code, IsReadOnly = false, IsSystem = true });
            newDocumentDescription.Attributes.Add(new DataModels.Attribute { Name = "Type", ValueType = AttributeValueType.String, Value = oldDocument.Type, IsReadOnly = false, IsSystem = true });
            newDocumentDescription.Attributes.Add(new DataModels.Attribute { Name = "Standard", ValueType = AttributeValueType.String, Value = oldDocument.Standart, IsReadOnly = false, IsSystem = true });
            newDocumentDescription.Attributes.Add(new DataModels.Attribute { Name = "Form", ValueType = AttributeValueType.String, Value = oldDocument.Form, IsReadOnly = false, IsSystem = true });
            newDocumentDescription.Attributes.Add(new DataModels.Attribute { Name = "ExpandTypes", ValueType = AttributeValueType.Boolean, Value = oldDocument.ExpandTypes, IsReadOnly = false, IsSystem = true });
            newDocumentDescription.Attributes.Add(new DataModels.Attribute { Name = "IsMetaTemplate", ValueType = AttributeValueType.Boolean, Value = oldDocument.Type == "ЛР" || oldDocument.Type == "ВТД", IsReadOnly = false, IsSystem = true });

            return newDocumentDescription;
        }

        /// <summary>
        /// Builds a page with a fresh Id. CustomData becomes read-only attributes, then
        /// template-specific or report-specific data is added, then elements are converted.
        /// Finally, repeated element Ids are made unique so later Id lookups hit one element.
        /// </summary>
        private static DataModels.Page CreatePage(DataModelsV7.Page page, bool isReport, Welletec.Reports.FilesManager filesManager)
        {
            DataModels.Page newPage = new DataModels.Page();
            newPage.Id = Guid.NewGuid();
            newPage.Height = page.Height;
            newPage.Width = page.Width;
            // CustomData values become typed attributes according to their runtime type, and each
            // name is the key formatted with "N". A null value is stored as a Binary attribute
            // holding null, and values of any other type are dropped.
            foreach (var item in page.CustomData)
            {
                switch (item.Value)
                {
                    case bool flag:
                        newPage.Attributes.Add(new DataModels.Attribute { Name = item.Key.ToString("N"), ValueType = AttributeValueType.Boolean, Value = flag, IsReadOnly = true });
                        break;

                    case int integer:
                        newPage.Attributes.Add(new DataModels.Attribute { Name = item.Key.ToString("N"), ValueType = AttributeValueType.Integer, Value = integer, IsReadOnly = true });
                        break;

                    case double doubleValue:
                        newPage.Attributes.Add(new DataModels.Attribute { Name = item.Key.ToString("N"), ValueType = AttributeValueType.Double, Value = doubleValue, IsReadOnly = true });
                        break;

                    case string text:
                        newPage.Attributes.Add(new DataModels.Attribute { Name = item.Key.ToString("N"), ValueType = AttributeValueType.String, Value = text, IsReadOnly = true });
                        break;

                    case byte[] bytes:
                        newPage.Attributes.Add(new DataModels.Attribute { Name = item.Key.ToString("N"), ValueType = AttributeValueType.Binary, Value = bytes, IsReadOnly = true });
                        break;

                    case null:
                        newPage.Attributes.Add(new DataModels.Attribute { Name = item.Key.ToString("N"), ValueType = AttributeValueType.Binary, Value = null, IsReadOnly = true });
                        break;
                }
            }
            // These three system attributes are added on every page, for reports and templates
            // alike.
            newPage.Attributes.Add(new DataModels.Attribute { Name = "TemplateId", ValueType = AttributeValueType.String, Value = page.TemplateId, IsReadOnly = true, IsSystem = true });
            newPage.Attributes.Add(new DataModels.Attribute { Name = "TemplateName", ValueType = AttributeValueType.String, Value = page.TemplateName, IsReadOnly = true, IsSystem = true });
            newPage.Attributes.Add(new DataModels.Attribute { Name = "TemplatePageIndex", ValueType = AttributeValueType.Integer, Value = page.TemplatePageIndex, IsReadOnly = true, IsSystem = true });
            if (isReport)
            {
                // Only reports record the page's main object, and only when its Id is non-empty.
                if (!string.IsNullOrEmpty(page.PageMainObjectId))
                    newPage.Attributes.Add(new DataModels.Attribute { Name = "DataSourceId", ValueType = AttributeValueType.String, Value = page.PageMainObjectId });
            }
            else
            {
                newPage.TemplateData = new PageTemplateData();
                // Removes a trailing ".vrp", so "Base.vrp" becomes "Base" and "Base" stays as is.
                // GetBasePage and the name-to-Id lookup compare against names without that suffix.
                var baseReport = page.BaseReport;
                baseReport = baseReport.EndsWith(".vrp") ? baseReport.Substring(0, baseReport.Length - ".vrp".Length) : baseReport;
                newPage.TemplateData.BaseReport = baseReport;
                newPage.TemplateData.BaseReportPageIndex = page.BaseReportPageIndex;
                // Page-level V7 scripts survive only as commented-out text in the fill scripts.
                newPage.TemplateData.BeforeFillScript.Body = CommentVBSScript(page.BeforeBuildScript);
                newPage.TemplateData.AfterFillScript.Body = CommentVBSScript(page.AfterBuildScript);
            }
            // Groups are flattened into this list. Substitution blocks produce no element here,
            // because the subst-block conversion adds output areas for them separately.
            newPage.Elements.AddRange(CreatePageElements(page.Items, isReport, page.IsOperational, filesManager));

            //Замена ID элементов с одинаковыми
            foreach (var item in
                newPage.Elements
                .GroupBy(i => i.Id)
                .Where(g => g.Count() > 1)
                .SelectMany(g => g.Skip(1)))
            {
                // Within each group of equal Ids, the first element keeps its Id and every later
                // one gets a new Guid. For example, three elements with Id X leave X on the first
                // and give the other two fresh Ids.
                item.Id = Guid.NewGuid();
            }

            return newPage;
        }

        /// <summary>
        /// Converts V7 graphic elements recursively. It switches on the Type tag and then casts,
        /// and an element whose runtime type does not match its tag is skipped. Tags not listed
        /// here, including substitution blocks, produce nothing.
        /// </summary>
        private static List<DataModels.PageElement> CreatePageElements(List<DataModelsV7.GraphicElement> items, bool isReport, bool isOperational, Welletec.Reports.FilesManager filesManager)
        {
            List<DataModels.PageElement> pageElements = new List<DataModels.PageElement>();
            foreach (DataModelsV7.GraphicElement oldElement in items)
            {
                switch (oldElement.Type)
                {
                    case DataModelsV7.GraphicElementType.Line:
                        var line = oldElement as DataModelsV7.Line;
                        if (line != null)
                        {
                            // CreatePageElement copies the common fields; only the line-specific
                            // geometry and edge styles are set here.
                            var newLine = CreatePageElement<DataModels.Line>(oldElement);
                            newLine.Type = PageElementType.Line;
                            newLine.EndPoint = line.EndPoint;
                            newLine.StartEdge = line.StartEdge;
                            newLine.EndEdge = line.EndEdge;
                            newLine.Thickness = line.Thickness;
                            pageElements.Add(newLine);
                        }
                        break;

                    case DataModelsV7.GraphicElementType.Rect:
                        var rect = oldElement as DataModelsV7.Rect;
                        if (rect != null)
                        {
                            DataModels.Rectangle newRect = CreatePageElement<DataModels.Rectangle>(oldElement);
                            newRect.Type = PageElementType.Rectangle;
                            newRect.EndPoint = rect.EndPoint;
                            newRect.Text = rect.Text;
                            // The single V7 thickness value becomes a Thickness built from that
                            // one value.
                            newRect.BorderThickness = new Thickness(rect.Thickness);
                            // Negative margins are clamped to zero on each side; for example, (-2,
                            // 1, 0, -0.5) becomes (0, 1, 0, 0).
                            newRect.Text.Parameters.Margin = new Thickness(
                                Math.Max(newRect.Text.Parameters.Margin.Left, 0),
                                Math.Max(newRect.Text.Parameters.Margin.Top, 0),
                                Math.Max(newRect.Text.Parameters.Margin.Right, 0),
                                Math.Max(newRect.Text.Parameters.Margin.Bottom, 0)
                                );
                            // Runs after the assignment, so it changes the font on the Text object
                            // now held by newRect.
                            ReplaceAutoProjectFontInText(newRect.Text);
                            // Image parameters are reset to the defaults of a new ImageParameters
                            // object.
                            SetDefaultImageParameters(newRect.Image.Parameters);

                            // Reports keep the raw FirstSource and NextSource as attributes.
                            // Templates turn them into either a system marker or an Ocl attribute.
                            if (isReport)
                            {
                                newRect.Attributes.Add(new DataModels.Attribute { Name = "DataSourceId", ValueType = AttributeValueType.String, Value = rect.BuilderData.FirstSource, IsReadOnly = true, IsSystem = true });
                                newRect.Attributes.Add(new DataModels.Attribute { Name = "Attribute", ValueType = AttributeValueType.String, Value = rect.BuilderData.NextSource, IsReadOnly = true, IsSystem = true });
                            }
                            else
                            {
                                newRect.TemplateData = new RectangleTemplateData();
                                var nextSource = rect.BuilderData.NextSource;
                                // A "#system" source with a known name becomes a marker; any other
                                // binding, including an unknown "#system" name, becomes an Ocl
                                // attribute.
                                if (rect.BuilderData.FirstSource == "#system" && _SystemMarkers.ContainsKey(nextSource))
                                {
                                    newRect.Markers.Add(_SystemMarkers[nextSource]);
                                }
                                else
                                {
                                    var ocl = new DataModels.Attribute { Name = "Ocl", ValueType = AttributeValueType.String, IsReadOnly = true, IsSystem = true, Value = ConvertDataSourcesToOcl(rect.BuilderData.FirstSource, nextSource, isOperational) };
                                    newRect.TemplateData.Attributes.Add(ocl);
                                }
                                // The element's V7 fill script is kept only as commented-out text.
                                newRect.TemplateData.FillScriptFunction.Body = CommentVBSScript(rect.BuilderData.Script);
                            }

                            pageElements.Add(newRect);
                        }
                        break;

                    case DataModelsV7.GraphicElementType.Table:
                        var table = oldElement as DataModelsV7.Table;
                        if (table != null)
                        {
                            DataModels.Table newTable = CreatePageElement<DataModels.Table>(oldElement);
                            newTable.Type = PageElementType.Table;
                            newTable.Columns = table.Columns;
                            newTable.Rows = table.Rows;
                            // In V7 coordinates a table extends toward smaller Y. For example,
                            // begin (10, 200) with columns [20, 30] and rows [5, 5, 5] gives an
                            // end point of (60, 185).
                            newTable.EndPoint = new Point(newTable.BeginPoint.X + newTable.Columns.Sum(), newTable.BeginPoint.Y - newTable.Rows.Sum());
                            // The V7 border style is kept as an integer attribute.
                            newTable.Attributes.Add(new DataModels.Attribute { Name = "BordersStyle", ValueType = AttributeValueType.Integer, Value = table.Borders });
                            FillTableCellsGrid(newTable, table.Cells, isReport, isOperational);
                            pageElements.Add(newTable);
                        }
                        break;

                    case DataModelsV7.GraphicElementType.TextBlock:
                        var textBlock = oldElement as DataModelsV7.TextBlock;
                        if (textBlock != null)
                        {
                            // The font is replaced on the V7 text before it is copied across.
                            ReplaceAutoProjectFontInText(textBlock.Text);

                            DataModels.Rectangle newTextBlock = CreatePageElement<DataModels.Rectangle>(oldElement);
                            newTextBlock.Type = PageElementType.Rectangle;
                            newTextBlock.EndPoint = textBlock.EndPoint;
                            newTextBlock.Text = textBlock.Text;
                            newTextBlock.Text.Parameters.HorizontalAlignment = textBlock.HorizontalAlignment;
                            // Only the V7 left padding carries over; the other three margins
                            // become zero.
                            newTextBlock.Text.Parameters.Margin = new Thickness(textBlock.LeftPadding, 0, 0, 0);
                            newTextBlock.Text.Parameters.LineHeight = textBlock.LineHeight;
                            // A text block with zero height gets one line of height, measured
                            // toward smaller Y. For example, begin Y 100, end Y 100 and LineHeight
                            // 5 give an end Y of 95.
                            if (newTextBlock.BeginPoint.Y.AlmostEquals(newTextBlock.EndPoint.Y))
                                newTextBlock.EndPoint = new Point(newTextBlock.EndPoint.X, newTextBlock.EndPoint.Y - newTextBlock.Text.Parameters.LineHeight);
                            // Text blocks are drawn without a border.
                            newTextBlock.BorderThickness = new Thickness();
                            SetDefaultImageParameters(newTextBlock.Image.Parameters);

                            if (isReport)
                            {
                                newTextBlock.Attributes.Add(new DataModels.Attribute { Name = "DataSourceId", ValueType = AttributeValueType.String, Value = textBlock.BuilderData.FirstSource, IsReadOnly = true, IsSystem = true });
                                newTextBlock.Attributes.Add(new DataModels.Attribute { Name = "Attribute", ValueType = AttributeValueType.String, Value = textBlock.BuilderData.NextSource, IsReadOnly = true, IsSystem = true });
                            }
                            else
                            {
                                newTextBlock.TemplateData = new RectangleTemplateData();
                                var nextSource = textBlock.BuilderData.NextSource;
                                if (textBlock.BuilderData.FirstSource == "#system" && _SystemMarkers.ContainsKey(nextSource))
                                {
                                    newTextBlock.Markers.Add(_SystemMarkers[nextSource]);
                                }
                                else
                                {
                                    var ocl = new DataModels.Attribute { Name = "Ocl", ValueType = AttributeValueType.String, IsReadOnly = true, IsSystem = true, Value = ConvertDataSourcesToOcl(textBlock.BuilderData.FirstSource, nextSource, isOperational) };
                                    newTextBlock.TemplateData.Attributes.Add(ocl);
                                }
                                newTextBlock.TemplateData.FillScriptFunction.Body = CommentVBSScript(textBlock.BuilderData.Script);
                            }
                            pageElements.Add(newTextBlock);
                        }
                        break;

                    case DataModelsV7.GraphicElementType.Image:
                        var image = oldElement as DataModelsV7.Image;
                        if (image != null)
                        {
                            DataModels.Rectangle newImage = CreatePageElement<DataModels.Rectangle>(oldElement);
                            newImage.Type = PageElementType.Rectangle;
                            newImage.EndPoint = image.EndPoint;
                            newImage.BorderThickness = new Thickness();
                            // The file name is always copied. A FileId is assigned only when both
                            // the name and the content are non-empty, and it comes from the shared
                            // files manager.
                            newImage.Image.FileName = image.FileName;
                            if (!string.IsNullOrEmpty(image.FileName) && image.Content.Any())
                                newImage.Image.FileId = filesManager.Add(image.FileName, image.Content);
                            // Images are always centred in both directions.
                            newImage.Image.Parameters.HorizontalAlignment = HorizontalAlignment.Center;
                            newImage.Image.Parameters.VerticalAlignment = VerticalAlignment.Center;
                            // Maps the V7 stretch mode: None becomes Uniform, UniformToFill
                            // becomes None, and Fill and Uniform stay as they are. Any other value
                            // leaves Stretch as the new ImageParameters set it.
                            switch (image.Stretch)
                            {
                                case Stretch.None:
                                    newImage.Image.Parameters.Stretch = Stretch.Uniform;
                                    break;

                                case Stretch.Fill:
                                    newImage.Image.Parameters.Stretch = Stretch.Fill;
                                    break;

                                case Stretch.Uniform:
                                    newImage.Image.Parameters.Stretch = Stretch.Uniform;
                                    break;

                                case Stretch.UniformToFill:
                                    newImage.Image.Parameters.Stretch = Stretch.None;
                                    break;
                            }
                            pageElements.Add(newImage);
                        }
                        break;

                    case DataModelsV7.GraphicElementType.Group:
                        // A group's children become direct page elements, and nested groups
                        // recurse. The group's own Id, name and position are not carried over.
                        pageElements.AddRange(CreatePageElements(((DataModelsV7.Group)oldElement).Items, isReport, isOperational, filesManager));
                        break;
                }
            }
            return pageElements;
        }

        /// <summary>
        /// Copies the fields shared by all elements. The V7 Id is kept, so converted tables can
        /// later be found by the Id of their V7 table.
        /// </summary>
        private static T CreatePageElement<T>(DataModelsV7.GraphicElement element) where T : DataModels.PageElement, new()
        {
            T newElement = new T();
            newElement.Id = element.Id;
            newElement.Name = element.Name;
            newElement.BeginPoint = element.BeginPoint;
            newElement.IsFixed = element.IsFixed;
            newElement.ZOrder = element.ZOrder;
            return newElement;
        }

        /// <summary>
        /// Flips Y so every element is measured from the top of the page: y becomes Height − y. For
        /// a rectangle on a 297-high page with begin (10, 200) and end (50, 180), the result is
        /// begin (10, 97) and end (50, 117), with the begin point at the top-left.
        /// </summary>
        private static void NormalisePageElementsBounds(DataModels.Page page)
        {
            foreach (DataModels.PageElement element in page.Elements)
            {
                if (element is DataModels.Line line)
                {
                    // Line endpoints are flipped but not reordered, so a line keeps its direction.
                    line.BeginPoint = new Point(line.BeginPoint.X, page.Height - line.BeginPoint.Y);
                    line.EndPoint = new Point(line.EndPoint.X, page.Height - line.EndPoint.Y);
                }
                else if (element is DataModels.Rectangle rect)
                {
                    // Rectangles are also reordered: the smaller X and the larger V7 Y form the
                    // begin point, so the box runs left-to-right and top-to-bottom after the flip.
                    var newBeginPoint = new Point(Math.Min(rect.BeginPoint.X, rect.EndPoint.X), page.Height - Math.Max(rect.BeginPoint.Y, rect.EndPoint.Y));
                    var newEndPoint = new Point(Math.Max(rect.BeginPoint.X, rect.EndPoint.X), page.Height - Math.Min(rect.BeginPoint.Y, rect.EndPoint.Y));
                    rect.BeginPoint = newBeginPoint;
                    rect.EndPoint = newEndPoint;
                }
                else if (element is DataModels.Table table)
                {
                    // Only the begin point is flipped; the end is rebuilt downward from the size.
                    // For example, on a 297-high page, begin (10, 200) with columns [20, 30] and
                    // rows [5, 5, 5] becomes begin (10, 97) and end (60, 112).
                    table.BeginPoint = new Point(table.BeginPoint.X, page.Height - table.BeginPoint.Y);
                    table.EndPoint = new Point(table.BeginPoint.X + table.Columns.Sum(), table.BeginPoint.Y + table.Rows.Sum());
                }
                else if (element is OutputArea outputArea)
                {
                    // The Y values are ordered with Max and Min before flipping, so the larger V7
                    // Y becomes the top of the area whatever order the corners were stored in.
                    var bounds = new Rect(outputArea.BeginPoint, outputArea.EndPoint);
                    outputArea.BeginPoint = new Point(bounds.BeginPoint.X, page.Height - Math.Max(bounds.BeginPoint.Y, bounds.EndPoint.Y));
                    outputArea.EndPoint = new Point(bounds.EndPoint.X, page.Height - Math.Min(bounds.BeginPoint.Y, bounds.EndPoint.Y));
                }
            }
        }

        /// <summary>
        /// Fills a full rows × columns grid. Each position looks for a V7 cell that starts there,
        /// and positions covered by another cell's span get placeholders. A second pass then
        /// recomputes IsMerged from the spans of the finished grid.
        /// </summary>
        private static void FillTableCellsGrid(DataModels.Table table, List<DataModelsV7.TableCell> oldCells, bool isReport, bool isOperational)
        {
            for (int rIndex = 0; rIndex < table.Rows.Count; rIndex++)
            {
                var row = new List<DataModels.TableCell>();
                for (int cIndex = 0; cIndex < table.Columns.Count; cIndex++)
                {
                    // A linear search for each grid position; when two V7 cells share a start
                    // position, only the first one found is used.
                    var oldCell = oldCells.FirstOrDefault(item => item.Column == cIndex && item.Row == rIndex);
                    DataModels.TableCell newCell;
                    if (oldCell == null)
                    {
                        // Ячейки нет (объединена с другими ячейками)
                        newCell = new DataModels.TableCell { Column = cIndex, Row = rIndex, IsMerged = true };
                        // Placeholders get the default font, so later layout does not depend on a
                        // missing font name.
                        newCell.Text.Parameters.FontName = Globals.WELLETEC_DEFAULT_FONT_NAME;
                    }
                    else
                    {
                        newCell = new DataModels.TableCell();
                        newCell.Column = oldCell.Column;
                        // The span is EndColumn − Column + 1 with a minimum of one, so Column 2
                        // and EndColumn 4 give a span of 3, and an EndColumn below Column gives 1.
                        // RowSpan follows the same rule.
                        newCell.ColumnSpan = Math.Max(oldCell.EndColumn - oldCell.Column + 1, 1);
                        newCell.Row = oldCell.Row;
                        newCell.RowSpan = Math.Max(oldCell.EndRow - oldCell.Row + 1, 1);
                        newCell.Text = oldCell.Text;
                        newCell.BorderThickness = oldCell.BorderThickness;
                        newCell.Text.Parameters.Margin = new Thickness(Math.Max(newCell.Text.Parameters.Margin.Left, 0),
                                                                       Math.Max(newCell.Text.Parameters.Margin.Top, 0),
                                                                       Math.Max(newCell.Text.Parameters.Margin.Right, 0),
                                                                       Math.Max(newCell.Text.Parameters.Margin.Bottom, 0));
                        if (isReport)
                        {
                            // Reports keep DataSourceId from DataSource.FirstSource and Creator
                            // from BuilderData.NextSource.
                            newCell.Attributes.Add(new DataModels.Attribute { Name = "DataSourceId", ValueType = AttributeValueType.String, Value = oldCell.DataSource.FirstSource, IsReadOnly = true, IsSystem = true });
                            newCell.Attributes.Add(new DataModels.Attribute { Name = "Creator", ValueType = AttributeValueType.String, Value = oldCell.BuilderData.NextSource, IsReadOnly = true, IsSystem = true });
                        }
                        else
                        {
                            newCell.TemplateData = new TableCellTemplateData();
                            var nextSource = oldCell.BuilderData.NextSource;
                            if (oldCell.BuilderData.FirstSource == "#system" && _SystemMarkers.ContainsKey(nextSource))
                            {
                                newCell.Markers.Add(_SystemMarkers[nextSource]);
                            }
                            else if (oldCell.BuilderData.FirstSource == "#ii" && int.TryParse(oldCell.BuilderData.NextSource, out var iiIdx))
                            {
                                table.Markers.Add($"ChangeBlock.{iiIdx}");
                            }
                            else
                            {
                                var ocl = new DataModels.Attribute { Name = "Ocl", ValueType = AttributeValueType.String, IsReadOnly = true, IsSystem = true, Value = ConvertDataSourcesToOcl(oldCell.BuilderData.FirstSource, nextSource, isOperational) };
                                newCell.TemplateData.Attributes.Add(ocl);
                            }
                            // The cell's V7 fill script survives only as commented-out text.
                            newCell.TemplateData.FillScriptFunction.Body = CommentVBSScript(oldCell.BuilderData.Script);
                        }
                    }
                    // Runs for placeholders and real cells alike, so every cell ends up with the
                    // default font replacement and default image parameters.
                    ReplaceAutoProjectFontInText(newCell.Text);
                    SetDefaultImageParameters(newCell.Image.Parameters);
                    row.Add(newCell);
                }
                table.Cells.Add(row);
            }

            // This pass needs the completed grid, because a cell's state depends on cells above
            // and to the left. It overwrites the IsMerged value set on placeholders in the first
            // pass.
            for (int rIndex = 0; rIndex < table.Rows.Count; rIndex++)
            {
                for (int cIndex = 0; cIndex < table.Columns.Count; cIndex++)
                {
                    table.Cells[rIndex][cIndex].IsMerged = IsTableCellOverlapped(table.Cells, rIndex, cIndex);
                }
            }
        }

        /// <summary>
        /// Returns true when some other cell at or above and at or left of the given position has
        /// its last row and last column at or beyond those of the current cell. For example, a cell
        /// at (0, 0) with ColumnSpan 2 ends at column 1, so the 1×1 cell at (0, 1) counts as
        /// overlapped.
        /// </summary>
        private static bool IsTableCellOverlapped(List<List<DataModels.TableCell>> table, int row, int column)
        {
            DataModels.TableCell currentCell = table[row][column];
            for (int i = row; i >= 0; i--)
            {
                for (int j = column; j >= 0; j--)
                {
                    if ((i != row || j != column))
                    {
                        DataModels.TableCell cell = table[i][j];

                        if (cell.Column + cell.ColumnSpan - 1 >= currentCell.Column + currentCell.ColumnSpan - 1 &&
                            cell.Row + cell.RowSpan - 1 >= currentCell.Row + currentCell.RowSpan - 1)
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Prefixes every line with "// " so VBScript text survives only as a comment. Splitting
        /// uses Environment.NewLine, so with "\r\n" the input "a\r\nb" becomes "// a" and "// b",
        /// each followed by a newline; a bare "\n" does not split. Null or empty input yields an
        /// empty string.
        /// </summary>
        private static string CommentVBSScript(string script)
        {
            if (string.IsNullOrEmpty(script))
                return string.Empty;

            StringBuilder stringBuilder = new StringBuilder();
            foreach (string item in script.Split(new string[1] { Environment.NewLine }, StringSplitOptions.None))
                stringBuilder.AppendLine("// " + item);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Maps alignment values one to one; any value other than Left, Center or Right falls back
        /// to Left.
        /// </summary>
        private static TextAlignment HorizontalToTextAlignment(HorizontalAlignment horizontalAlignment)
        {
            switch (horizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    return TextAlignment.Left;
                case HorizontalAlignment.Center:
                    return TextAlignment.Center;
                case HorizontalAlignment.Right:
                    return TextAlignment.Right;
                default:
                    return TextAlignment.Left;
            }
        }

        /// <summary>
        /// Turns a V7 binding pair into OCL text, checking in this order. An empty FirstSource
        /// returns NextSource; "#system" returns NextSource; an empty NextSource returns "". A
        /// "#"-prefixed NextSource is parsed and transformed. Otherwise the pair is joined, so
        /// ("dse", "name") gives "dse.name" and ("dse", "showme") gives "#object_name". When
        /// isOperational is set and FirstSource is one of the listed objects, references are
        /// wrapped in parent expressions.
        /// </summary>
        private static string ConvertDataSourcesToOcl(string firstSource, string nextSource, bool isOperational)
        {
            if (string.IsNullOrEmpty(firstSource))
                return nextSource ?? string.Empty;

            if (firstSource == "#system")
                return nextSource ?? "";

            if (string.IsNullOrEmpty(nextSource))
                return string.Empty;

            bool isParentNeeded = false;
            var parentNeededObjects = new List<string>
            {
                "dse", "dseunit", "assembly", "detail", "ttp"
            };
            // A parent wrapper is used only for operational pages and only for the five object
            // names in the list.
            if (isOperational && parentNeededObjects.Contains(firstSource))
                isParentNeeded = true;

            if (nextSource.StartsWith("#"))
            {
                OclExpression ocl = OclExpression.Parse(nextSource);
                ReplaceLineBreak(ocl);
                IOclElement transformedOcl = TransformOcl(ocl);
                // A const expression becomes a quoted literal built from its comma-joined
                // arguments.
                if (ocl.Name == "const" && transformedOcl is OclString)
                    return $"\"{transformedOcl}\"";
                if (isParentNeeded)
                {
                    if (transformedOcl is OclExpression transformedOclExpression)
                    {
                        var specialOcl = new List<string> { "formatedstring", "measure_name", "parent", "child", "gather", "ifline", "emptylines", "emptylinesbefore", "emptylinesafter", "comments" };
                        string oclString = transformedOclExpression.ToString();
                        // References are wrapped only when the transformed text has none of the
                        // listed names directly followed by "<"; expressions that use these
                        // functions are left as they are.
                        if (!specialOcl.Any(i => oclString.Contains(i + "<")))
                            AddParentInOclExpression(firstSource, transformedOclExpression);
                    }
                    return transformedOcl.ToString();
                }
                return transformedOcl.ToString();
            }

            if (isParentNeeded)
            {
                OclExpression ocl = new OclExpression { Name = "parent" };
                // Builds parent over the reference "firstSource.nextSource", or over FirstSource
                // alone when NextSource is "showme" in any case. With FirstSource "detail" and
                // NextSource "name", the reference is "detail.name".
                ocl.Arguments.Add(new OclReference { Value = nextSource.ToLower() == "showme" ? (firstSource ?? "") : firstSource + "." + nextSource });
                return ocl.ToString();
            }

            if (nextSource.ToLower() == "showme")
                return "#object_name";

            return firstSource + "." + nextSource;
        }

        /// <summary>
        /// Walks the argument tree recursively and replaces each reference argument R with a parent
        /// expression over "parent.R", for example "dse" and "name" give a parent over "dse.name".
        /// The root expression itself is never wrapped, and nested expressions are modified in
        /// place.
        /// </summary>
        private static void AddParentInOclExpression(string parent, OclExpression ocl)
        {
            for (int i = 0; i < ocl.Arguments.Count; i++)
            {
                IOclElement element = ocl.Arguments[i];
                if (element is OclReference oclReference)
                {
                    ocl.Arguments[i] = new OclExpression
                    {
                        Name = "parent",
                        Arguments = { new OclReference { Value = parent + "." + oclReference.Value } }
                    };
                }
                else if (element is OclExpression expression)
                {
                    AddParentInOclExpression(parent, expression);
                }
            }
        }

        /// <summary>
        /// Turns a document's substitution blocks into output models, working on one block at a
        /// time until the list is empty. Each branch removes at least the current block, which is
        /// how the loop ends. A block with a matching table takes that table's columns, and the
        /// table is replaced by an output area. Without a table, an area is drawn from the block's
        /// own bounds.
        /// </summary>
        private static void ConvertSubstBlocksToOutputModels(DataModelsV7.Document oldDocument, DataModels.Document newDocument)
        {
            // Only top-level page items are searched, so blocks inside groups are not converted.
            List<DataModelsV7.SubstitutionsBlock> substBlocks = oldDocument.Pages.SelectMany(page => page.Items.Where(item => item.Type == DataModelsV7.GraphicElementType.SubstitutionsBlock)).Cast<DataModelsV7.SubstitutionsBlock>().ToList();
            if (!substBlocks.Any())
                return;

            var substBlock = substBlocks.FirstOrDefault();
            while (substBlock != null)
            {
                // Fonts on class attributes are replaced before sections copy their text
                // parameters.
                foreach (var item in substBlock.Classes.SelectMany(cls => cls.Attrs))
                    ReplaceAutoProjectFontInText(item.Text);

                // A block with zero width or zero height cannot hold output and is dropped without
                // creating a model.
                if (substBlock.BeginPoint.X.AlmostEquals(substBlock.EndPoint.X) ||
                    substBlock.BeginPoint.Y.AlmostEquals(substBlock.EndPoint.Y))
                {
                    substBlocks.Remove(substBlock);
                    substBlock = substBlocks.FirstOrDefault();
                }
                else if (!substBlock.Classes.Any())
                {
                    substBlocks.Remove(substBlock);
                    substBlock = substBlocks.FirstOrDefault();
                }
                else
                {
                    // The page found by reference gives the index of the converted page in the
                    // same position.
                    DataModelsV7.Page oldPage = oldDocument.Pages.First(item => item.Items.Contains(substBlock));
                    DataModels.Page newPage = newDocument.Pages[oldDocument.Pages.IndexOf(oldPage)];
                    // The first table on the page that matches by name or corner positions
                    // supplies the layout.
                    var oldTable = oldPage.Items.OfType<DataModelsV7.Table>().FirstOrDefault(item => IsSubstBlockTable(substBlock, item));
                    if (oldTable != null)
                    {
                        var outputModel = CreateOutputModel(substBlock, oldTable);
                        outputModel.Numerator.UseServiceSymbolOnFollowingLines = oldDocument.ExpandTypes;
                        // The area keeps the table's Id and coordinates, so it takes the table's
                        // place on the page.
                        var newOutputArea = CreateOutputArea(oldTable);
                        outputModel.OutputAreas.Add(newOutputArea.Id);
                        newPage.Elements.Add(newOutputArea);
                        // The area has the same Id and was appended at the end, so FirstOrDefault
                        // finds the earlier table and removes it instead of the new area.
                        var oldElement = newPage.Elements.FirstOrDefault(item => item.Id == oldTable.Id);
                        newPage.Elements.Remove(oldElement);

                        // Blocks elsewhere in the document that are similar to this one share its
                        // output model. Each similar block replaces its own table with an area and
                        // adds any missing sections. A similar block without a table is dropped
                        // without an area.
                        var similarBlocks = substBlocks.Where(item => item != substBlock && IsSimilarSubstitutionsBlocks(substBlock, item)).ToList();
                        foreach (var similarBlock in similarBlocks)
                        {
                            oldPage = oldDocument.Pages.First(item => item.Items.Contains(similarBlock));
                            newPage = newDocument.Pages[oldDocument.Pages.IndexOf(oldPage)];
                            oldTable = oldPage.Items.OfType<DataModelsV7.Table>().FirstOrDefault(item => IsSubstBlockTable(similarBlock, item));
                            if (oldTable != null)
                            {
                                newOutputArea = CreateOutputArea(oldTable);
                                outputModel.OutputAreas.Add(newOutputArea.Id);
                                newPage.Elements.Add(newOutputArea);
                                oldElement = newPage.Elements.FirstOrDefault(item => item.Id == oldTable.Id);
                                newPage.Elements.Remove(oldElement);

                                // Adds sections for classes that the model does not have yet and
                                // recomputes the numerator flag.
                                FillOutputModel(outputModel, similarBlock, oldTable);
                            }
                            substBlocks.Remove(similarBlock);
                        }

                        substBlocks.Remove(substBlock);
                        newDocument.TemplateData.OutputModels.Add(outputModel);
                    }
                    else
                    {
                        DataModels.OutputArea outputArea;
                        // Empty-class blocks were removed above, so Classes is non-empty here and
                        // Max has values to work on.
                        int sectionsMaxAttrCount = 1;
                        if (substBlock.Classes.Count > 0)
                            sectionsMaxAttrCount = substBlock.Classes.Max(item => item.Attrs.Count);
                        // Для эскиза разворот не нужен
                        if (sectionsMaxAttrCount == 1)
                            outputArea = CreateOutputAreaForSketch(substBlock);
                        else
                            outputArea = CreateOutputArea(substBlock);
                        // The area is added in V7 coordinates; normalisation later flips it with
                        // the rest of the page.
                        newPage.Elements.Add(outputArea);

                        // This model is named after the block itself, because there is no table to
                        // supply a layout.
                        var outputModel = new DataModels.OutputModel { Id = Guid.NewGuid(), Name = substBlock.Name };
                        outputModel.Numerator.UseServiceSymbolOnFollowingLines = oldDocument.ExpandTypes;
                        newDocument.TemplateData.OutputModels.Add(outputModel);
                        // Sections take their columns from the area built for the block; a sketch
                        // area has a single column.
                        FillOutputModel(outputModel, substBlock, outputArea);
                        outputModel.OutputAreas.Add(outputArea.Id);
                        // In sketch layouts every section cell is aligned to the top of its area.
                        if (sectionsMaxAttrCount == 1)
                            outputModel.Sections.SelectMany(section => section.MainTable.Cells.SelectMany(cells => cells)).ToList().ForEach(sectionTableCell => sectionTableCell.TextParameters.VerticalAlignment = VerticalAlignment.Top);

                        substBlocks.Remove(substBlock);
                    }
                    substBlock = substBlocks.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Multi-template version of the block conversion. Blocks are grouped per template, and
        /// each block is matched to a table on its own page or on a base-template page. Each group
        /// then becomes one output model attached to its template. Output areas may be placed in
        /// other templates, or reused there when an earlier template already replaced the table.
        /// Exceptions are logged per template, and the remaining templates continue.
        /// </summary>
        private static void ConvertSubstBlocksToOutputModels(Dictionary<TemplateDescription, DataModelsV7.Document> oldTemplates, Dictionary<TemplateDescription, DataModels.Document> newTemplates, LoggerBase logger)
        {
            foreach (var template in oldTemplates)
            {
                try
                {
                    TemplateDescription templateDescription = template.Key;
                    DataModelsV7.Document oldTemplate = template.Value;
                    var newDocument = newTemplates[templateDescription];

                    // Only top-level items are searched, as in the single-document version.
                    List<DataModelsV7.SubstitutionsBlock> substBlocks = oldTemplate.Pages.SelectMany(page => page.Items.Where(item => item.Type == DataModelsV7.GraphicElementType.SubstitutionsBlock)).Cast<DataModelsV7.SubstitutionsBlock>().ToList();
                    if (!substBlocks.Any())
                        continue;

                    // Fonts are replaced on all blocks first, so every later copy of text
                    // parameters already sees the default font.
                    foreach (var substBlock in substBlocks)
                    {
                        foreach (var item in substBlock.Classes.SelectMany(cls => cls.Attrs))
                            ReplaceAutoProjectFontInText(item.Text);
                    }

                    List<List<SubstBlockData>> similarSubstBlocks = new List<List<SubstBlockData>>();
                    while (true)
                    {
                        var substBlock = substBlocks.FirstOrDefault();
                        if (substBlock == null)
                            break;

                        // Degenerate blocks and blocks without classes are removed without
                        // creating a group.
                        if (substBlock.BeginPoint.X.AlmostEquals(substBlock.EndPoint.X) || substBlock.BeginPoint.Y.AlmostEquals(substBlock.EndPoint.Y))
                        {
                            substBlocks.Remove(substBlock);
                            continue;
                        }
                        if (!substBlock.Classes.Any())
                        {
                            substBlocks.Remove(substBlock);
                            continue;
                        }

                        var similarBlocksData = new List<SubstBlockData>();
                        // Similar blocks are looked for only inside the same template, and each is
                        // paired with its page by reference.
                        similarBlocksData.AddRange(substBlocks
                            .Where(item => IsSimilarSubstitutionsBlocks(substBlock, item))
                            .Select(item => new SubstBlockData
                            {
                                Template = oldTemplate,
                                Page = oldTemplate.Pages.First(page => page.Items.Contains(item)),
                                SubstBlock = item
                            }));
                        similarSubstBlocks.Add(similarBlocksData);

                        // Blocks in the group, normally including substBlock itself, are removed
                        // so the next pass starts with a block not yet grouped.
                        foreach (SubstBlockData similarBlockData in similarBlocksData)
                            substBlocks.Remove(similarBlockData.SubstBlock);
                    }

                    // Output data is resolved for every block before any model is built, because a
                    // group's layout comes from the first member that has a table.
                    foreach (SubstBlockData substBlockData in similarSubstBlocks.SelectMany(similarBlocks => similarBlocks))
                        FillSubstBlockOutputData(substBlockData, oldTemplates);

                    foreach (var similarBlocks in similarSubstBlocks)
                    {
                        // Для всех элементов в группе будет создан один DataModels.OutputModel
                        DataModels.OutputModel outputModel = null;
                        DataModels.Document outputModelDocument = null;
                        // The first group member with a known table decides the model's sections
                        // and name.
                        SubstBlockData firstSubstBlockData = similarBlocks.FirstOrDefault(item => item.OutputData != null);
                        if (firstSubstBlockData == null)
                        {
                            // No member has a table. The model stays unnamed, and numbering is
                            // enabled only when some class has more than one attribute.
                            int sectionsMaxAttrCount = similarBlocks[0].SubstBlock.Classes.Max(item => item.Attrs.Count);

                            outputModel = new DataModels.OutputModel { Id = Guid.NewGuid() };
                            outputModelDocument = newDocument;
                            outputModel.Numerator.IsEnabled = sectionsMaxAttrCount > 1;
                        }
                        else
                        {
                            outputModel = CreateOutputModel(firstSubstBlockData.SubstBlock, firstSubstBlockData.OutputData.Table);
                            // The numerator service-symbol flag follows the V7 template's
                            // ExpandTypes setting.
                            outputModel.Numerator.UseServiceSymbolOnFollowingLines = template.Value.ExpandTypes;
                            outputModelDocument = newDocument;
                        }

                        foreach (SubstBlockData blockData in similarBlocks)
                        {
                            if (blockData.OutputData != null)
                            {
                                // The template holding the table may be a base template. Its
                                // description is found by reference, and the converted page is
                                // taken by the same page index.
                                TemplateDescription outputTemplateDescription = oldTemplates.FirstOrDefault(item => item.Value == blockData.OutputData.Template).Key;
                                DataModels.Page newPage = newTemplates[outputTemplateDescription].Pages[blockData.OutputData.Template.Pages.IndexOf(blockData.OutputData.Page)];
                                // If the converted table still exists, it is replaced by an output
                                // area below. If it is gone, an earlier group, possibly in another
                                // template, already replaced it, and the existing area is found by
                                // position and reused.
                                DataModels.Table newTable = newPage.Elements.OfType<DataModels.Table>().FirstOrDefault(item => blockData.OutputData.Table.Id == item.Id);
                                if (newTable == null)
                                {
                                    var newOutputArea = newPage.Elements.OfType<DataModels.OutputArea>().FirstOrDefault(item => IsSubstBlockOutputArea(blockData.SubstBlock, item));
                                    if (newOutputArea == null)
                                    {
                                        // Вывод для атрибутов из родительских шаблонов
                                        for (DataModels.Page basePage = GetBasePage(newPage, newTemplates); basePage != null; basePage = GetBasePage(basePage, newTemplates))
                                        {
                                            // Each base page up the BaseReport chain is searched;
                                            // the first area whose corners match the block is
                                            // linked to this model. If none matches, the block
                                            // adds nothing to the model.
                                            newOutputArea = basePage.Elements.OfType<DataModels.OutputArea>().FirstOrDefault(item => IsSubstBlockOutputArea(blockData.SubstBlock, item));
                                            if (newOutputArea != null)
                                            {
                                                outputModel.OutputAreas.Add(newOutputArea.Id);
                                                FillOutputModel(outputModel, blockData.SubstBlock, blockData.OutputData.Table);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        outputModel.OutputAreas.Add(newOutputArea.Id);
                                        FillOutputModel(outputModel, blockData.SubstBlock, blockData.OutputData.Table);
                                    }
                                }
                                else
                                {
                                    // The area keeps the table's Id; it is added first and the
                                    // table object is then removed by reference.
                                    var newOutputArea = CreateOutputArea(blockData.OutputData.Table);
                                    newPage.Elements.Add(newOutputArea);
                                    newPage.Elements.Remove(newTable);
                                    outputModel.OutputAreas.Add(newOutputArea.Id);
                                    FillOutputModel(outputModel, blockData.SubstBlock, blockData.OutputData.Table);
                                }
                            }
                            else
                            {
                                // With no table, the block's own attribute count chooses between a
                                // single-cell sketch area and a grid area.
                                int sectionsMaxAttrCount = 1;
                                if (blockData.SubstBlock.Classes.Count > 0)
                                    sectionsMaxAttrCount = blockData.SubstBlock.Classes.Max(item => item.Attrs.Count);
                                // Для эскиза разворот не нужен
                                if (sectionsMaxAttrCount == 1)
                                {
                                    // The area goes on this template's page at the block's page
                                    // index.
                                    var page = outputModelDocument.Pages[blockData.Template.Pages.IndexOf(blockData.Page)];
                                    var outputArea = CreateOutputAreaForSketch(blockData.SubstBlock);
                                    page.Elements.Add(outputArea);
                                    outputModel.OutputAreas.Add(outputArea.Id);
                                    FillOutputModel(outputModel, blockData.SubstBlock, outputArea);
                                    // As in the single-document version, sketch section cells are
                                    // aligned to the top.
                                    outputModel.Sections.SelectMany(section => section.MainTable.Cells.SelectMany(cells => cells)).ToList().ForEach(sectionTableCell => sectionTableCell.TextParameters.VerticalAlignment = VerticalAlignment.Top);
                                }
                                else
                                {
                                    var page = outputModelDocument.Pages[blockData.Template.Pages.IndexOf(blockData.Page)];
                                    var outputArea = CreateOutputArea(blockData.SubstBlock);
                                    page.Elements.Add(outputArea);
                                    outputModel.OutputAreas.Add(outputArea.Id);
                                    FillOutputModel(outputModel, blockData.SubstBlock, outputArea);
                                }
                            }
                        }

                        // The model is attached to the current template, even when its areas live
                        // on base-template pages.
                        outputModelDocument.TemplateData.OutputModels.Add(outputModel);
                    }

                    // Each template's dse comment rows are migrated only after all its output
                    // models have been added.
                    if (oldTemplate.Attributes.Any(i => i.Name == "show_dsecomments"))
                        MigrateDseComments(newDocument, "show_dsecomments");
                }
                catch (Exception ex)
                {
                    logger?.Error($"Не удалось преобразовать блоки подстановок в модели вывода в шаблоне {template.Value.Name}.", ex.Message);
                }
            }
        }

        /// <summary>
        /// Records the first table that matches the block, searching the block's own page and then
        /// each base page up the BaseReport chain. OutputData stays null when nothing matches or
        /// the chain ends.
        /// </summary>
        private static void FillSubstBlockOutputData(SubstBlockData substBlockData, Dictionary<TemplateDescription, DataModelsV7.Document> oldTemplates)
        {
            var oldTable = substBlockData.Page.Items.OfType<DataModelsV7.Table>().FirstOrDefault(item => IsSubstBlockTable(substBlockData.SubstBlock, item));
            if (oldTable == null)
            {
                DataModelsV7.Page oldBasePage = GetBasePage(substBlockData.Page, oldTemplates);
                while (oldBasePage != null)
                {
                    DataModelsV7.Table oldBasePageTable = oldBasePage.Items.OfType<DataModelsV7.Table>().FirstOrDefault(item => IsSubstBlockTable(substBlockData.SubstBlock, item));
                    if (oldBasePageTable != null)
                    {
                        var outputData = new SubstBlockOutputData();
                        // The owning template is found by checking which loaded document's Pages
                        // contains the base page.
                        outputData.Template = oldTemplates.FirstOrDefault(item => item.Value.Pages.Contains(oldBasePage)).Value;
                        outputData.Page = oldBasePage;
                        outputData.Table = oldBasePageTable;
                        substBlockData.OutputData = outputData;
                        break;
                    }
                    oldBasePage = GetBasePage(oldBasePage, oldTemplates);
                }
                return;
            }

            var outputData1 = new SubstBlockOutputData();
            outputData1.Template = substBlockData.Template;
            outputData1.Page = substBlockData.Page;
            outputData1.Table = oldTable;
            substBlockData.OutputData = outputData1;
        }

        /// <summary>
        /// Builds a model with one section per non-empty class, using the table's column widths.
        /// Numbering is enabled when some section's main table has more than one cell and the V7
        /// table has at least one cell with non-empty text. For example, two cells in a section
        /// plus one labelled header cell enable it.
        /// </summary>
        private static DataModels.OutputModel CreateOutputModel(DataModelsV7.SubstitutionsBlock substBlock, DataModelsV7.Table table)
        {
            var outputModel = new DataModels.OutputModel { Id = Guid.NewGuid(), Name = substBlock.Name };
            foreach (var substBlockClass in substBlock.Classes)
            {
                if (IsSubstClassEmpty(substBlockClass))
                    continue;
                DataModels.OutputModelSection section = CreateOutputModelSection(substBlockClass, table.Columns);
                outputModel.Sections.Add(section);
            }
            outputModel.Numerator.IsEnabled = outputModel.Sections.Any(section => section.MainTable.Cells.Sum(rowCells => rowCells.Count) > 1) && table.Cells.Any(cell => !string.IsNullOrEmpty(cell.Text.Value));
            return outputModel;
        }

        /// <summary>
        /// Variant without a table: each section's columns are the widths of its class attributes
        /// in list order, so attributes of widths 20 and 30 give columns [20, 30]. The numerator
        /// flag does not depend on any header text.
        /// </summary>
        private static DataModels.OutputModel CreateOutputModel(DataModelsV7.SubstitutionsBlock substBlock)
        {
            var outputModel = new DataModels.OutputModel { Id = Guid.NewGuid(), Name = substBlock.Name };
            foreach (var substBlockClass in substBlock.Classes)
            {
                if (IsSubstClassEmpty(substBlockClass))
                    continue;

                List<double> tableColumns = substBlockClass.Attrs.Select(attr => attr.ColumnWidth).ToList();
                DataModels.OutputModelSection section = CreateOutputModelSection(substBlockClass, tableColumns);
                outputModel.Sections.Add(section);
            }
            outputModel.Numerator.IsEnabled = outputModel.Sections.Any(section => section.MainTable.Cells.Sum(rowCells => rowCells.Count) > 1);
            return outputModel;
        }

        /// <summary>
        /// Builds an area that takes the table's Id, name, z-order, columns, rows and border style.
        /// The end point is computed toward smaller Y, the same way as for converted tables.
        /// </summary>
        private static DataModels.OutputArea CreateOutputArea(DataModelsV7.Table oldTable)
        {
            var area = new DataModels.OutputArea
            {
                Id = oldTable.Id,
                Name = oldTable.Name,
                Type = PageElementType.OutputArea,
                ZOrder = oldTable.ZOrder
            };
            area.Columns.AddRange(oldTable.Columns);
            area.Rows.AddRange(oldTable.Rows);
            area.BeginPoint = oldTable.BeginPoint;
            area.EndPoint = new Point(oldTable.BeginPoint.X + oldTable.Columns.Sum(), oldTable.BeginPoint.Y - oldTable.Rows.Sum());
            area.Attributes.Add(new DataModels.Attribute { Name = "BordersStyle", ValueType = AttributeValueType.Integer, Value = oldTable.Borders });

            return area;
        }

        /// <summary>
        /// Builds a grid area from the block's bounds with a new Id and z-order 1. Column borders
        /// are the running widths of each class's attributes on each line, merged into one sorted
        /// set.
        /// </summary>
        private static DataModels.OutputArea CreateOutputArea(DataModelsV7.SubstitutionsBlock substBlock)
        {
            DataModels.OutputArea area = new DataModels.OutputArea
            {
                Id = Guid.NewGuid(),
                Name = substBlock.TableName,
                Type = PageElementType.OutputArea,
                ZOrder = 1
            };

            // The begin point takes the smaller X and the larger Y, so it is the top-left corner
            // in V7 coordinates.
            area.BeginPoint = new Point(Math.Min(substBlock.BeginPoint.X, substBlock.EndPoint.X),
                                                   Math.Max(substBlock.BeginPoint.Y, substBlock.EndPoint.Y));
            area.EndPoint = new Point(Math.Max(substBlock.BeginPoint.X, substBlock.EndPoint.X),
                                                 Math.Min(substBlock.BeginPoint.Y, substBlock.EndPoint.Y));

            var borders = new SortedSet<double>();
            foreach (DataModelsV7.SubstitutionsClass subtitutionsClass in substBlock.Classes)
            {
                var rows = subtitutionsClass.Attrs.GroupBy(x => x.Line);
                foreach (var row in rows)
                {
                    double totalWidth = 0.0;
                    foreach (var subtitutionsClassAttr in row)
                    {
                        totalWidth += subtitutionsClassAttr.ColumnWidth;
                        borders.Add(totalWidth);
                    }
                }
            }

            // Ширина блока для подстановок больше суммарной ширины колонок таблицы в классах подстановок
            // Больше одной колонки быть не может; блок из V7 использовал всю доступную ширину
            if (borders.Last() < (area.EndPoint.X - area.BeginPoint.X))
            {
                // For a block 80 wide, the borders {20, 50} gain 80, which gives a last column
                // that fills the block.
                borders.Add(area.EndPoint.X - area.BeginPoint.X);
            }

            // Gaps under 1.0 are skipped without moving prevBorder, so they fold into the next
            // column. Borders 20, 20.5 and 50 give columns 20 and 30.
            var prevBorder = 0.0;
            var columns = new List<double>();
            foreach (double border in borders)
            {
                double columnWidth = border - prevBorder;
                if (columnWidth < 1.0)
                    continue;

                columns.Add(columnWidth);
                prevBorder = border;
            }
            area.Columns.AddRange(columns);
            // The row height is the first class's line height, or 8.5 when the block has no
            // classes.
            double lineHeight = substBlock.Classes.Count > 0 ? substBlock.Classes[0].LineHeight : 8.5;
            // Only whole rows fit: height 40 with line height 8.5 gives floor(4.7) = 4 rows.
            int rowsCount = (int)Math.Floor((area.BeginPoint.Y - area.EndPoint.Y) / lineHeight);
            area.Rows.AddRange(Enumerable.Repeat(lineHeight, rowsCount).ToList());
            // The end point is recalculated from the real grid, so with 4 rows of 8.5 the area is
            // 34 tall, even if the block was taller.
            area.EndPoint = new Point(area.BeginPoint.X + area.Columns.Sum(), area.BeginPoint.Y - (lineHeight * rowsCount));

            return area;
        }

        /// <summary>
        /// A sketch area is a single cell that covers the block's bounds exactly.
        /// </summary>
        private static DataModels.OutputArea CreateOutputAreaForSketch(DataModelsV7.SubstitutionsBlock substBlock)
        {
            DataModels.OutputArea area = new DataModels.OutputArea
            {
                Id = Guid.NewGuid(),
                Name = substBlock.TableName,
                Type = PageElementType.OutputArea,
                ZOrder = 1
            };

            area.BeginPoint = new Point(Math.Min(substBlock.BeginPoint.X, substBlock.EndPoint.X),
                                                   Math.Max(substBlock.BeginPoint.Y, substBlock.EndPoint.Y));
            area.EndPoint = new Point(Math.Max(substBlock.BeginPoint.X, substBlock.EndPoint.X),
                                                 Math.Min(substBlock.BeginPoint.Y, substBlock.EndPoint.Y));
            area.Columns.Add(area.EndPoint.X - area.BeginPoint.X);
            area.Rows.Add(area.BeginPoint.Y - area.EndPoint.Y);
            return area;
        }

        /// <summary>
        /// Adds sections for classes that do not yet have a section with the same name (exact,
        /// case-sensitive match). Existing sections are left unchanged, and empty classes are
        /// skipped. The numerator flag is recomputed from all sections, so any earlier value is
        /// overwritten.
        /// </summary>
        private static void FillOutputModel(DataModels.OutputModel outputModel, DataModelsV7.SubstitutionsBlock substBlock, DataModelsV7.Table table)
        {
            foreach (var substBlockClass in substBlock.Classes)
            {
                // A section's Expression is the class name that created it, which is what makes
                // this lookup work.
                DataModels.OutputModelSection section = outputModel.Sections.FirstOrDefault(item => item.Expression == substBlockClass.Name);

                if (section == null)
                {
                    if (IsSubstClassEmpty(substBlockClass))
                        continue;

                    section = CreateOutputModelSection(substBlockClass, table.Columns);
                    outputModel.Sections.Add(section);
                }
            }
            outputModel.Numerator.IsEnabled = outputModel.Sections.Any(section => section.MainTable.Cells.Sum(rowCells => rowCells.Count) > 1) && table.Cells.Any(cell => !string.IsNullOrEmpty(cell.Text.Value));
        }

        /// <summary>
        /// Same as the table overload, but columns come from the output area, and the numerator
        /// ignores header text.
        /// </summary>
        private static void FillOutputModel(DataModels.OutputModel outputModel, DataModelsV7.SubstitutionsBlock substBlock, DataModels.OutputArea outputArea)
        {
            foreach (var substBlockClass in substBlock.Classes)
            {
                DataModels.OutputModelSection section = outputModel.Sections.FirstOrDefault(item => item.Expression == substBlockClass.Name);

                if (section == null)
                {
                    if (IsSubstClassEmpty(substBlockClass))
                        continue;

                    section = CreateOutputModelSection(substBlockClass, outputArea.Columns);
                    outputModel.Sections.Add(section);
                }
            }
            outputModel.Numerator.IsEnabled = outputModel.Sections.Any(section => section.MainTable.Cells.Sum(rowCells => rowCells.Count) > 1);
        }

        /// <summary>
        /// Two blocks are similar when their widths differ by at most 2. Also, every class and
        /// attribute of the first must have a same-named counterpart in the second, ignoring case
        /// under the current culture. Extra classes or attributes in the second block are allowed,
        /// so the test is not symmetric.
        /// </summary>
        private static bool IsSimilarSubstitutionsBlocks(DataModelsV7.SubstitutionsBlock first, DataModelsV7.SubstitutionsBlock second)
        {
            var firstBlockWidth = Math.Max(first.BeginPoint.X, first.EndPoint.X) - Math.Min(first.BeginPoint.X, first.EndPoint.X);
            var secondBlockWidth = Math.Max(second.BeginPoint.X, second.EndPoint.X) - Math.Min(second.BeginPoint.X, second.EndPoint.X);

            // Консервативная ширина блоков
            bool isSimilarWidth = (firstBlockWidth.AlmostEquals(secondBlockWidth) || (secondBlockWidth >= firstBlockWidth - 2 && secondBlockWidth <= firstBlockWidth + 2));
            // For example, widths 100 and 101.5 count as similar, but 100 and 102.5 do not.
            if (!isSimilarWidth)
                return false;

            bool isSimilarClasses = true;
            foreach (var firstCls in first.Classes)
            {
                var secondCls = second.Classes.FirstOrDefault(cls => string.Equals(cls.Name, firstCls.Name, StringComparison.CurrentCultureIgnoreCase));
                if (secondCls == null)
                {
                    isSimilarClasses = false;
                    break;
                }

                bool isSimilarAttrs = true;
                foreach (var firstAttr in firstCls.Attrs)
                {
                    var secondAttr = secondCls.Attrs.FirstOrDefault(attr => string.Equals(attr.Name, firstAttr.Name, StringComparison.CurrentCultureIgnoreCase));
                    if (secondAttr == null)
                    {
                        isSimilarAttrs = false;
                        break;
                    }
                }

                if (!isSimilarAttrs)
                {
                    isSimilarClasses = false;
                    break;
                }
            }

            return isSimilarWidth && isSimilarClasses;
        }

        /// <summary>
        /// The section's Expression is the class name; FillOutputModel later uses it to spot
        /// classes that already have a section.
        /// </summary>
        private static DataModels.OutputModelSection CreateOutputModelSection(DataModelsV7.SubstitutionsClass substClass, List<double> columns)
        {
            DataModels.OutputModelSection section = new DataModels.OutputModelSection();
            section.Expression = substClass.Name;
            CreateSectionTables(section, substClass, columns);
            return section;
        }

        /// <summary>
        /// Lays out a class's attributes as section table rows across the first colIndex output
        /// columns. Rows containing emptylinesbefore, emptylinesafter, emptylines or comments
        /// expressions are held back and added later as multiplied rows. A class without attributes
        /// gets empty tables and no default row.
        /// </summary>
        private static void CreateSectionTables(DataModels.OutputModelSection section, DataModelsV7.SubstitutionsClass substClass, List<double> columns)
        {
            DataModels.OutputModelSectionTable mainTable = new DataModels.OutputModelSectionTable();
            DataModels.OutputModelSectionTable afterChildrenTable = new DataModels.OutputModelSectionTable();
            section.MainTable = mainTable;
            section.AfterChildrenTable = afterChildrenTable;

            if (!substClass.Attrs.Any())
                return;

            int rowsCount = substClass.Attrs.Max(item => item.Line) + 1;

            // Максимальная суммарная ширина колонок подстановочного класса
            // в V7 ширила столбцов таблицы в классе подстановок не соответствовала ширине колонок в блоке подстановок
            // 2-я таблица может иметь ширину, не совпадающую с шириной колонок блока подстановок (шириной таблицы)
            double subtitutionsClassColumnsWidth = substClass.Attrs.GroupBy(x => x.Line).Max(item => item.Sum(attr => attr.ColumnWidth));

            // Ищем ближайшую колонку таблицы, не меньшую ширины блока подстановок для класса
            int colIndex = 1;
            // Uses the smallest number of leading columns whose total width reaches the widest
            // line of the class, capped at the column count. For columns [20, 30, 30] and class
            // width 50 the result is 2; a single column or none gives 1.
            for (; colIndex < columns.Count && columns.Take(colIndex).Sum() < subtitutionsClassColumnsWidth; colIndex++) ;

            // Held-back rows are keyed by the text of their first OCL argument; for each key, only
            // the first row is kept.
            Dictionary<string, List<DataModels.OutputModelSectionTableCell>> firstColumnExpressions = new Dictionary<string, List<DataModels.OutputModelSectionTableCell>>();
            Dictionary<string, List<DataModels.OutputModelSectionTableCell>> lastColumnExpressions = new Dictionary<string, List<DataModels.OutputModelSectionTableCell>>();
            Dictionary<string, List<DataModels.OutputModelSectionTableCell>> sectionBeforeDelegatesRows = new Dictionary<string, List<DataModels.OutputModelSectionTableCell>>();
            Dictionary<string, List<DataModels.OutputModelSectionTableCell>> sectionAfterDelegatesRows = new Dictionary<string, List<DataModels.OutputModelSectionTableCell>>();
            for (int rowIndex = 0; rowIndex < rowsCount; rowIndex++)
            {
                List<DataModels.OutputModelSectionTableCell> rowCells = new List<DataModels.OutputModelSectionTableCell>();
                // Marks a row that holds a multiplier expression, so it is kept out of the regular
                // rows.
                bool haveMultiplierColumnsOrRows = false;
                // Attributes on this line, in list order; each one takes the next free output
                // column, and any left over after colIndex are dropped.
                List<DataModelsV7.SubstitutionsClassAttr> attributes = substClass.Attrs.Where(item => item.Line == rowIndex).ToList();
                // Counts how many following columns are still covered by the previous cell's span.
                int currentColSpan = 0;
                // Делит колонки
                for (int outputColIndex = 0; outputColIndex < colIndex; outputColIndex++)
                {
                    // Every output column gets a cell, so each row has exactly colIndex cells.
                    var cell = new DataModels.OutputModelSectionTableCell { ColumnSpan = 1 };
                    rowCells.Add(cell);
                    // Columns covered by a span become merged cells that reuse the spanning cell's
                    // text parameters.
                    if (currentColSpan > 0)
                    {
                        var prevCell = rowCells[outputColIndex - 1];
                        if (prevCell != null)
                            cell.TextParameters = prevCell.TextParameters;
                        cell.IsMerged = true;
                        currentColSpan--;
                        continue;
                    }

                    // Once attributes run out, the remaining blank cells reuse the previous cell's
                    // text parameters; a blank first column keeps its defaults.
                    if (!attributes.Any())
                    {
                        if (outputColIndex > 0)
                        {
                            var prevCell = rowCells[outputColIndex - 1];
                            if (prevCell != null)
                                cell.TextParameters = prevCell.TextParameters;
                        }
                        continue;
                    }

                    var attr = attributes.First();
                    attributes.RemoveAt(0);
                    cell.Expression = attr.Name;
                    // Expressions starting with "#" are parsed as OCL, and their function name
                    // decides how the cell is filled.
                    if (attr.Name.StartsWith("#"))
                    {
                        OclExpression ocl = OclExpression.Parse(attr.Name);
                        ReplaceLineBreak(ocl);
                        string oclName = ocl.Name;
                        switch (oclName)
                        {
                            case "ifline":
                                {
                                    // Marks the cell so its line is skipped when empty, and uses
                                    // the inner expression as the cell value; a const inner
                                    // expression is quoted.
                                    cell.SkipIfLineIsEmpty = true;
                                    if ((ocl.Arguments.FirstOrDefault() as OclExpression) is OclExpression ifLineOcl)
                                        cell.Expression = ifLineOcl.Name == "const" ? $"\"{TransformOcl(ifLineOcl)}\"" : TransformOcl(ifLineOcl).ToString();
                                    break;
                                }
                            case "formatedstring":
                                {
                                    // The cell is filled through a script read from an embedded
                                    // resource, with the tool_names expression as its input.
                                    cell.Expression = "tool_names";
                                    var vbsFunc = new DataModels.ScriptFunction { Name = "Fill", ReturnType = "void" };
                                    vbsFunc.Arguments.Add(new Tuple<string, string>("OutputModelSectionTableCell", "sectionTableCell"));
                                    vbsFunc.Arguments.Add(new Tuple<string, string>("ProcessableObject", "obj"));
                                    vbsFunc.Arguments.Add(new Tuple<string, string>("IntermediateTableCell", "intermediateTableCell"));
                                    vbsFunc.Body = Assembly.GetExecutingAssembly().GetTextResource(@"Templates\FillToolsScript.txt");
                                    cell.FillScript = vbsFunc;
                                    break;
                                }
                            case "const":
                                {
                                    cell.Expression = $"\"{TransformOcl(ocl)}\"";
                                    break;
                                }
                            case "emptylinesbefore":
                                if (ocl.Arguments.Count > 0)
                                {
                                    // Each of these four cases holds back the row under the first
                                    // argument's text. Later rows with the same key are still held
                                    // back but otherwise discarded.
                                    haveMultiplierColumnsOrRows = true;
                                    string key = ocl.Arguments.First().ToString();
                                    if (firstColumnExpressions.ContainsKey(key))
                                        break;

                                    firstColumnExpressions.Add(key, rowCells);
                                }
                                break;

                            case "emptylinesafter":
                                if (ocl.Arguments.Count > 0)
                                {
                                    haveMultiplierColumnsOrRows = true;
                                    string key = ocl.Arguments.First().ToString();
                                    if (lastColumnExpressions.ContainsKey(key))
                                        break;

                                    lastColumnExpressions.Add(key, rowCells);
                                }
                                break;

                            case "emptylines":
                                if (ocl.Arguments.Count > 0)
                                {
                                    haveMultiplierColumnsOrRows = true;
                                    string key = ocl.Arguments.First().ToString();
                                    if (sectionBeforeDelegatesRows.ContainsKey(key))
                                        break;

                                    sectionBeforeDelegatesRows.Add(key, rowCells);
                                }
                                break;

                            case "comments":
                                if (ocl.Arguments.Count > 0)
                                {
                                    haveMultiplierColumnsOrRows = true;
                                    string key = ocl.Arguments.First().ToString();
                                    if (sectionAfterDelegatesRows.ContainsKey(key))
                                        break;

                                    sectionAfterDelegatesRows.Add(key, rowCells);
                                }
                                break;

                            default:
                                {
                                    // Other OCL functions are rewritten by TransformOcl: child,
                                    // childex and gather arguments, const literals and showme
                                    // references.
                                    IOclElement transformedOcl = TransformOcl(ocl);
                                    cell.Expression = transformedOcl.ToString();
                                    break;
                                }
                        }
                    }
                    // A plain "showme" attribute shows the object's name.
                    if (attr.Name == "showme")
                        cell.Expression = "#object_name";

                    // Text parameters copy the attribute's, indented by attr.Indentation, with
                    // wrapping unless DenyCarry is set.
                    cell.TextParameters = new DataModels.TextParameters(attr.Text.Parameters) { Margin = new Thickness(attr.Indentation, 0, 0, 0), Color = 0, WrapText = !attr.DenyCarry}; //Принудительно черный цвет теста
                    // A font size of zero or less is treated as the default size.
                    double fontSize = cell.TextParameters.FontSize > 0 ? cell.TextParameters.FontSize : Globals.DEFAULT_FONT_SIZE;
                    if (fontSize.AlmostEquals(Globals.DEFAULT_FONT_SIZE))
                    {
                        cell.TextParameters.LineHeight = 7;
                    }
                    else
                    {
                        // The line height scales from 7 at the default size; a font 1.5 times the
                        // default gives 10.5, rounded to two decimals.
                        cell.TextParameters.LineHeight = Math.Round((7 * fontSize / Globals.DEFAULT_FONT_SIZE), 2);
                    }

                    // Объединение столбцов
                    int nextColumnsCount = 1;
                    // Widens the span while the attribute is wider than the columns covered so
                    // far, comparing at two decimals. With columns [20, 30, 30], width 45 at
                    // column 0 stops at span 2, because 45 is not greater than 50.
                    for (; (outputColIndex + nextColumnsCount) < colIndex && Math.Round(attr.ColumnWidth, 2) > Math.Round(columns.Skip(outputColIndex).Take(nextColumnsCount).Sum(), 2); nextColumnsCount++) ;
                    cell.ColumnSpan = nextColumnsCount;
                    // The remaining span length makes the next columns in this row merged
                    // continuation cells.
                    currentColSpan = cell.ColumnSpan - 1;
                }

                // Не учитывать умножители разворотов
                if (!haveMultiplierColumnsOrRows)
                {
                    // Only rows without multiplier expressions are added here, each with a plain
                    // row definition.
                    mainTable.Rows.Add(new DataModels.OutputModelSectionTableRow());
                    mainTable.Cells.Add(rowCells);
                }
            }

            // Тело класса
            int newRowIndex = 0;
            // comments rows switch to a two-column layout. The last unmerged cell shows
            // "comments", and the row repeats through a function multiplier built from a resource
            // script formatted with the key.
            foreach (var expression in sectionAfterDelegatesRows)
            {
                CreateTwoColumnFromCells(expression.Value);
                var commentsCell = expression.Value?.LastOrDefault(i => !i.IsMerged);
                if (commentsCell != null)
                    commentsCell.Expression = "comments";
                mainTable.Cells.Insert(newRowIndex, expression.Value);
                DataModels.OutputModelSectionTableRow newRow = new DataModels.OutputModelSectionTableRow();
                newRow.MultiplierSettings.ValueType = RowMultiplierValueType.Function;
                DataModels.ScriptFunction vbsFunc = new DataModels.ScriptFunction();
                string templateScript = Assembly.GetExecutingAssembly().GetTextResource(@"Templates\ShowRowCommentsScript.txt");
                // string.Format fills the resource's placeholders with the key, so any literal
                // braces in that resource must be doubled.
                vbsFunc.Body = string.Format(templateScript, expression.Key);
                newRow.MultiplierSettings.Script = vbsFunc;
                mainTable.Rows.Insert(newRowIndex, newRow);
                mainTable.Cells.Add(expression.Value);
                mainTable.Rows.Add(newRow);
            }

            newRowIndex = 0;
            // emptylinesbefore rows go to the top in enumeration order, each repeated by the
            // attribute named by its key. Keys "a" and "b" put rows a and b at positions 0 and 1.
            foreach (var expression in firstColumnExpressions)
            {
                CreateTwoColumnFromCells(expression.Value);
                mainTable.Cells.Insert(newRowIndex, expression.Value);
                DataModels.OutputModelSectionTableRow newRow = new DataModels.OutputModelSectionTableRow();
                newRow.MultiplierSettings.ValueType = RowMultiplierValueType.Attribute;
                newRow.MultiplierSettings.AttributeName = expression.Key;
                mainTable.Rows.Insert(newRowIndex, newRow);
                newRowIndex++;
            }

            // emptylinesafter rows are appended after the regular rows, each repeated by its key
            // attribute.
            foreach (var expression in lastColumnExpressions)
            {
                CreateTwoColumnFromCells(expression.Value);
                mainTable.Cells.Add(expression.Value);
                DataModels.OutputModelSectionTableRow newRow = new DataModels.OutputModelSectionTableRow();
                newRow.MultiplierSettings.ValueType = RowMultiplierValueType.Attribute;
                newRow.MultiplierSettings.AttributeName = expression.Key;
                mainTable.Rows.Add(newRow);
            }

            // emptylines rows go to the after-children table, which gets colIndex column
            // definitions when the first such row is added.
            foreach (var expression in sectionBeforeDelegatesRows)
            {
                CreateTwoColumnFromCells(expression.Value);
                afterChildrenTable.Cells.Add(expression.Value);
                DataModels.OutputModelSectionTableRow newRow = new DataModels.OutputModelSectionTableRow();
                newRow.MultiplierSettings.ValueType = RowMultiplierValueType.Attribute;
                newRow.MultiplierSettings.AttributeName = expression.Key;
                afterChildrenTable.Rows.Add(newRow);
                if (afterChildrenTable.Columns.Count <= 0)
                {
                    for (int idx = 0; idx < colIndex; idx++)
                        afterChildrenTable.Columns.Add(new DataModels.OutputModelSectionTableColumn());
                }
            }

            // Шапка
            if (mainTable.Cells.Count > 0 && mainTable.Rows.Count > 0)
            {
                // Column definitions are added only when the main table has both cells and rows,
                // so an empty main table keeps no columns.
                for (int idx = 0; idx < colIndex; idx++)
                    mainTable.Columns.Add(new DataModels.OutputModelSectionTableColumn());
            }
            
            // Для строк выравнивания столбцов таблиц модели вывода НЕ будет автозаполняемых строк
            // будет создан 1 автозаполняемая строка
            if (!afterChildrenTable.Rows.Any())
            {
                // Without any after-children rows, one single-column row is added with a constant
                // multiplier of 0 and a default-font cell.
                var newRow = new DataModels.OutputModelSectionTableRow();
                newRow.MultiplierSettings.ValueType = RowMultiplierValueType.Constant;
                newRow.MultiplierSettings.Value = 0;
                afterChildrenTable.Rows.Add(newRow);
                afterChildrenTable.Columns.Add(new DataModels.OutputModelSectionTableColumn());
                var cell = new DataModels.OutputModelSectionTableCell
                {
                    ColumnSpan = 1,
                    TextParameters =
                    {
                        FontName = Globals.WELLETEC_DEFAULT_FONT_NAME,
                    }
                };
                afterChildrenTable.Cells.Add(new List<DataModels.OutputModelSectionTableCell> { cell });
            }

            // Настройка параметров изображения
            foreach (DataModels.OutputModelSectionTableCell cell in section.MainTable.Cells.SelectMany(i => i))
                SetDefaultImageParameters(cell.ImageParameters);
            // After-children cells get the same reset to default image parameters as main table
            // cells.
            foreach (DataModels.OutputModelSectionTableCell cell in section.AfterChildrenTable.Cells.SelectMany(i => i))
                SetDefaultImageParameters(cell.ImageParameters);
        }

        /// <summary>
        /// Clears every expression and lays the row out as two visible cells. The first cell keeps
        /// span 1, the second spans the rest, and all others become merged. Four cells give spans 1
        /// and 3 followed by two merged cells; a single cell stays one column.
        /// </summary>
        private static void CreateTwoColumnFromCells(List<DataModels.OutputModelSectionTableCell> cells)
        {
            for (var i = 0; i < cells.Count; i++)
            {
                DataModels.OutputModelSectionTableCell item = cells[i];
                item.Expression = string.Empty;
                switch (i)
                {
                    case 0:
                        item.IsMerged = false;
                        item.ColumnSpan = 1;
                        break;

                    case 1:
                        item.IsMerged = false;
                        item.ColumnSpan = cells.Count - 1;
                        break;

                    default:
                        item.ColumnSpan = 1;
                        item.IsMerged = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Rewrites parsed V7 OCL in place and returns the same expression, except that a const
        /// becomes a new OclString. Names are adjusted first, then arguments are transformed
        /// recursively, so a nested const argument is also replaced by a string.
        /// </summary>
        private static IOclElement TransformOcl(OclExpression ocl)
        {
            switch (ocl.Name)
            {
                case "const":
                    {
                        // The arguments of a const are joined with commas into one string value.
                        return new OclString { Value = string.Join(",", ocl.Arguments) ?? "" };
                    }
                case "child":
                    {
                        // child and gather receive an extra "true" argument. childex becomes child
                        // with "false", so both forms end up with the same name.
                        ocl.Arguments.Add(new OclReference { Value = "true" });
                        break;
                    }
                case "childex":
                    {
                        ocl.Name = "child";
                        ocl.Arguments.Add(new OclReference { Value = "false" });
                        break;
                    }
                case "gather":
                    {
                        ocl.Arguments.Add(new OclReference { Value = "true" });
                        break;
                    }
            }

            for (var i = 0; i < ocl.Arguments.Count; i++)
            {
                IOclElement element = ocl.Arguments[i];
                if (element is OclExpression expression)
                {
                    ocl.Arguments[i] = TransformOcl(expression);
                }
                else if (element is OclReference oclReference)
                {
                    // References containing "showme" in any case are rewritten. "showme" alone
                    // becomes "#object_name", and "detail.showme" becomes "detail". References
                    // with three or more dot-separated parts are left unchanged.
                    if (oclReference.Value.ToLower().Contains("showme"))
                    {
                        string[] items = oclReference.Value.Split('.');
                        if (items.Length == 1)
                            oclReference.Value = "#object_name";
                        if (items.Length == 2)
                            oclReference.Value = items[0];
                    }
                }
            }

            return ocl;
        }

        /// <summary>
        /// A table matches a block when it has the block's non-empty table name. Otherwise, the
        /// begin corners must match and the block's end corner must match the table's begin plus
        /// its summed widths and heights, each within 1 unit.
        /// </summary>
        private static bool IsSubstBlockTable(DataModelsV7.SubstitutionsBlock substBlock, DataModelsV7.Table table)
        {
            if (!string.IsNullOrEmpty(substBlock.TableName) && substBlock.TableName == table.Name)
                return true;

            if (IsSimilarPoints(substBlock.BeginPoint, table.BeginPoint))
                return IsSimilarPoints(substBlock.EndPoint, new Point(table.BeginPoint.X + table.Columns.Sum(), table.BeginPoint.Y + table.Rows.Sum()));

            return false;
        }

        /// <summary>
        /// Same matching rule as the V7 overload, applied to a converted table.
        /// </summary>
        private static bool IsSubstBlockTable(DataModelsV7.SubstitutionsBlock substBlock, DataModels.Table table)
        {
            if (!string.IsNullOrEmpty(substBlock.TableName) && substBlock.TableName == table.Name)
                return true;

            if (IsSimilarPoints(substBlock.BeginPoint, table.BeginPoint))
                return IsSimilarPoints(substBlock.EndPoint, new Point(table.BeginPoint.X + table.Columns.Sum(), table.BeginPoint.Y + table.Rows.Sum()));

            return false;
        }

        /// <summary>
        /// An area matches when both corners are within 1 unit of the block's corners in each
        /// direction.
        /// </summary>
        private static bool IsSubstBlockOutputArea(DataModelsV7.SubstitutionsBlock substBlock, DataModels.OutputArea outputArea)
        {
            return IsSimilarPoints(substBlock.BeginPoint, outputArea.BeginPoint) && IsSimilarPoints(substBlock.EndPoint, outputArea.EndPoint);
        }

        /// <summary>
        /// A class is empty only when it has no attributes and all four of its scripts are empty;
        /// such classes get no section.
        /// </summary>
        private static bool IsSubstClassEmpty(DataModelsV7.SubstitutionsClass substClass)
        {
            return !substClass.Attrs.Any() &&
                string.IsNullOrEmpty(substClass.AfterFillScript) &&
                string.IsNullOrEmpty(substClass.BeforeFillScript) &&
                string.IsNullOrEmpty(substClass.BeforeItemFillScript) &&
                string.IsNullOrEmpty(substClass.ParseAutoItemsScript);
        }

        /// <summary>
        /// Points match when each coordinate is equal by AlmostEquals or within 1 unit inclusive;
        /// (10, 20) and (11, 19) match, but (10, 20) and (11.5, 20) do not.
        /// </summary>
        private static bool IsSimilarPoints(Point first, Point second)
        {
            return (first.X.AlmostEquals(second.X) || (first.X >= second.X - 1 && first.X <= second.X + 1)) &&
                (first.Y.AlmostEquals(second.Y) || (first.Y >= second.Y - 1 && first.Y <= second.Y + 1));
        }

        /// <summary>
        /// Follows a page's BaseReport link: removes ".vrp", finds the template with that name, and
        /// returns the page at BaseReportPageIndex. Returns null when no name matches or the index
        /// is out of range.
        /// </summary>
        private static DataModelsV7.Page GetBasePage(DataModelsV7.Page page, Dictionary<TemplateDescription, DataModelsV7.Document> documents)
        {
            var baseTemplateName = page.BaseReport;
            baseTemplateName = baseTemplateName.EndsWith(".vrp") ? baseTemplateName.Substring(0, baseTemplateName.Length - ".vrp".Length) : baseTemplateName;

            var baseTemplateDescription = documents.Keys.FirstOrDefault(item => item.Name == baseTemplateName);
            if (baseTemplateDescription == null)
                return null;

            var baseTemplate = documents[baseTemplateDescription];
            if (page.BaseReportPageIndex < 0 || page.BaseReportPageIndex >= baseTemplate.Pages.Count)
                return null;

            return baseTemplate.Pages[page.BaseReportPageIndex];
        }

        /// <summary>
        /// Same lookup for converted pages, using their template data and the converted templates.
        /// </summary>
        private static DataModels.Page GetBasePage(DataModels.Page page, Dictionary<TemplateDescription, DataModels.Document> documents)
        {
            var baseTemplateName = page.TemplateData.BaseReport;
            baseTemplateName = baseTemplateName.EndsWith(".vrp") ? baseTemplateName.Substring(0, baseTemplateName.Length - ".vrp".Length) : baseTemplateName;

            var baseTemplateDescription = documents.Keys.FirstOrDefault(item => item.Name == baseTemplateName);
            if (baseTemplateDescription == null)
                return null;

            var baseTemplate = documents[baseTemplateDescription];
            if (page.TemplateData.BaseReportPageIndex < 0 || page.TemplateData.BaseReportPageIndex >= baseTemplate.Pages.Count)
                return null;

            return baseTemplate.Pages[page.TemplateData.BaseReportPageIndex];
        }

        /// <summary>
        /// Only direct string arguments that equal the newline exactly are replaced with the
        /// literal token "#13#10"; nested expressions are not visited.
        /// </summary>
        private static void ReplaceLineBreak(OclExpression ocl)
        {
            foreach (var arg in ocl.Arguments)
            {
                if (arg is OclString s)
                {
                    if (s.Value == Environment.NewLine)
                        s.Value = "#13#10";
                }
            }
        }

        /// <summary>
        /// CompareOptions.IgnoreSymbols makes the comparison skip whitespace and punctuation, and
        /// IgnoreCase ignores letter case.
        /// </summary>
        private static void ReplaceAutoProjectFontInText(DataModels.Text text)
        {
            if (string.Compare(text.Parameters.FontName, AUTOPROJECT_FONT_NAME, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.CompareOptions.IgnoreSymbols|System.Globalization.CompareOptions.IgnoreCase) == 0)
                text.Parameters.FontName = Globals.WELLETEC_DEFAULT_FONT_NAME;
        }

        /// <summary>
        /// Finds the first "dse" section, ignoring case, that has a cell whose expression is
        /// "comments". That row is made to repeat through a function script formatted with
        /// attrName, and a two-column separator row driven by the same function is appended. The
        /// method returns after the first match in the whole document, so at most one section
        /// changes.
        /// </summary>
        private static void MigrateDseComments(DataModels.Document doc, string attrName)
        {
            foreach (DataModels.OutputModel outputModel in doc.TemplateData.OutputModels)
                foreach (DataModels.OutputModelSection outputModelSection in outputModel.Sections)
                {
                    if (outputModelSection.Expression.ToLower() != "dse")
                        continue;
                    for (var i = 0; i < outputModelSection.MainTable.Cells.Count; i++)
                    {
                        List<DataModels.OutputModelSectionTableCell> row = outputModelSection.MainTable.Cells[i];
                        foreach (DataModels.OutputModelSectionTableCell cell in row)
                        {
                            if (cell.Expression.ToLower() != "comments")
                                continue;
                            //Делаем строку с комментариями автозаполняемой
                            DataModels.OutputModelSectionTableRow rowSettings = outputModelSection.MainTable.Rows[i];
                            // The script comes from an embedded resource, with its placeholders
                            // filled with the attribute name by string.Format.
                            var vbsFunc = new DataModels.ScriptFunction();
                            string templateScript = Assembly.GetExecutingAssembly().GetTextResource(@"Templates\ShowRowCommentsScript.txt");
                            vbsFunc.Body = string.Format(templateScript, attrName);
                            // Replaces the row's multiplier settings completely, so any earlier
                            // attribute or constant multiplier is discarded.
                            rowSettings.MultiplierSettings = new DataModels.OutputModelRowMultiplierSettings()
                            {
                                ValueType = RowMultiplierValueType.Function,
                                Script = vbsFunc
                            };
                            //Добавляем строку с разделительной линией
                            var separatorRowSettings = new DataModels.OutputModelSectionTableRow();
                            separatorRowSettings.MultiplierSettings.ValueType = RowMultiplierValueType.Function;
                            separatorRowSettings.MultiplierSettings.Script = vbsFunc;
                            List<DataModels.OutputModelSectionTableCell> separatorRow = new List<DataModels.OutputModelSectionTableCell>();
                            foreach (DataModels.OutputModelSectionTableCell cellSettings in row)
                            {
                                //Не выполняем свойство ToList - мы делимся ссылками на элементы
                                separatorRow.Add(new DataModels.OutputModelSectionTableCell { TextParameters = cellSettings.TextParameters });
                            }
                            // The separator row gets the two-column layout with cleared
                            // expressions, so it shows no data.
                            CreateTwoColumnFromCells(separatorRow);
                            outputModelSection.MainTable.Cells.Add(separatorRow);
                            outputModelSection.MainTable.Rows.Add(separatorRowSettings);
                            return;
                        }
                    }
                }
        }

        /// <summary>
        /// Copies margin, stretch and both alignments from a newly constructed ImageParameters,
        /// resetting these four values to the type's defaults.
        /// </summary>
        private static void SetDefaultImageParameters(DataModels.ImageParameters imageParameters)
        {
            var defaultImageParameters = new DataModels.ImageParameters();
            imageParameters.Margin = defaultImageParameters.Margin;
            imageParameters.Stretch = defaultImageParameters.Stretch;
            imageParameters.HorizontalAlignment = defaultImageParameters.HorizontalAlignment;
            imageParameters.VerticalAlignment = defaultImageParameters.VerticalAlignment;
        }
    }
}

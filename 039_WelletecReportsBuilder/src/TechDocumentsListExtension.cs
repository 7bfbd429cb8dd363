/*
 * Turns a report page into a "techdocument" object inside a processable object tree, filling it
 * with document, template and page attributes. The page's template is found by parsing its
 * TemplateId attribute as a Guid and matching it against the builder's Templates; when no template
 * matches, no object is built. When the page names a data-source object that the tree holds, a
 * copy of that object's attributes is attached as a child. A nested configuration class reads
 * three flags from a template's data, and the constants name the object classes and attribute keys
 * involved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.ComplexValues;
using Welletec.Reports.Environment;

namespace Welletec.Reports.Builder
{
    public class TechDocumentsListExtension
    {
        /// <summary>
        /// Class names and attribute keys shared by the objects built here and the templates read
        /// here.
        /// </summary>
        public const string TECH_DOCUMENT_CLASS = "techdocument";
        public const string DOCUMENT_MAIN_OBJECT_CLASS = "documentmainobject";
        public const string TECH_DOCUMENT_DESIGNATION_ATTRIBUTE = "doc_code";
        public const string TECH_DOCUMENT_ID_ATTRIBUTE = "id";
        public const string TECH_DOCUMENT_IS_OPERATIONAL = "IsOperational";
        public const string TECH_DOCUMENT_MAIN_OBJECT_CLASS_ATTRIBUTE = "DataSourceClass";
        public const string TECH_DOCUMENT_MAIN_OBJECT_ID_ATTRIBUTE = "DataSourceId";
        public const string TECH_DOCUMENT_MAIN_OBJECT_NAME_ATTRIBUTE = "DataSourceName";
        public const string TECH_DOCUMENT_PAGES_COUNT_ATTRIBUTE = "total_pages";
        public const string TECH_DOCUMENT_TEMPLATE_ATTRIBUTE = "TemplateName";
        public const string TECH_DOCUMENT_TEMPLATE_DOCTYPE_ATTRIBUTE = "templatedoctype";
        public const string TECH_DOCUMENT_TEMPLATE_DOCCODE_ATTRIBUTE = "templatedoccode";
        public const string TECH_DOCUMENT_TEMPLATE_ID_ATTRIBUTE = "TemplateId";
        public const string TEMPLATE_EXCLUDE_DOCUMENTS_LISTS_ATTRIBUTE = "no_vtd";
        public const string TEMPLATE_EXCLUDE_TITLE_PAGES_ATTRIBUTE = "no_tl";
        public const string TEMPLATE_FULL_CONTENTS_ATTRIBUTE = "full_contents";
        
        /// <summary>
        /// Supplies the Templates searched by GetPageTemplate and the Configuration whose DseFilter
        /// IsDseItem uses.
        /// </summary>
        private readonly ReportBuilder _ReportBuilder;

        public TechDocumentsListExtension(ReportBuilder reportBuilder)
        {
            _ReportBuilder = reportBuilder 
                ?? throw new ArgumentNullException(nameof(reportBuilder));
        }

        /// <summary>
        /// Returns null when the page has no matching template; null arguments throw.
        /// </summary>
        private ProcessableObject CreateDocumentObject(Page page, ProcessableObjectTree tree)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            if (tree == null) throw new ArgumentNullException(nameof(tree));

            var template = GetPageTemplate(page);
            if (template == null) return null;

            // SourceId starts as the page id and is replaced by the main object's SourceId when
            // one is found below.
            var techDocument = new ProcessableObject(TECH_DOCUMENT_CLASS, tree)
            {
                Name = page.Document.Description.Name,
                SourceId = page.Id.ToString()
            };
            // Format "N" writes the Guid as 32 hex digits without hyphens.
            techDocument.SetStringAttributeValue(TECH_DOCUMENT_ID_ATTRIBUTE, 
                page.Document.Id.ToString("N"));
            techDocument.SetStringAttributeValue(TECH_DOCUMENT_TEMPLATE_ID_ATTRIBUTE, 
                template.Id.ToString("N"));
            // A missing Caption, Type or Code attribute, or a null value, passes null to the
            // setter.
            techDocument.SetStringAttributeValue(TECH_DOCUMENT_TEMPLATE_ATTRIBUTE, 
                template.Description.Attributes["Caption"]?.Value?.ToString());
            techDocument.SetStringAttributeValue(TECH_DOCUMENT_TEMPLATE_DOCTYPE_ATTRIBUTE, 
                template.Description.Attributes["Type"]?.Value?.ToString());
            techDocument.SetStringAttributeValue(TECH_DOCUMENT_TEMPLATE_DOCCODE_ATTRIBUTE,
                template.Description.Attributes["Code"]?.Value?.ToString());
            // An absent IsOperational attribute means false; when present, its Value must be a
            // bool for the cast to succeed.
            var isOperational = page.Attributes[TECH_DOCUMENT_IS_OPERATIONAL] != null
                && (bool)page.Attributes[TECH_DOCUMENT_IS_OPERATIONAL].Value;
            techDocument.SetBooleanAttributeValue(TECH_DOCUMENT_IS_OPERATIONAL, isOperational);
            techDocument.SetStringAttributeValue(TECH_DOCUMENT_DESIGNATION_ATTRIBUTE, 
                page.Attributes[TECH_DOCUMENT_DESIGNATION_ATTRIBUTE]?.Value?.ToString());
            // Counts all pages of the page's document, not just this page.
            techDocument.SetIntegerAttributeValue(TECH_DOCUMENT_PAGES_COUNT_ATTRIBUTE, 
                page.Document.Pages.Count());
            techDocument.SetStringAttributeValue("skv_no",
                page.Attributes["skv_no"]?.Value?.ToString());
            techDocument.SetStringAttributeValue("page_no",
                page.Attributes["page_no"]?.Value?.ToString());
            // A missing or null DataSourceId becomes empty, which skips the main-object step.
            var datasourceId = page.Attributes[TECH_DOCUMENT_MAIN_OBJECT_ID_ATTRIBUTE]?.Value?.ToString() ?? String.Empty;
            if (!string.IsNullOrEmpty(datasourceId))
            {
                // Takes the first object in the tree whose SourceId equals the id, so with
                // duplicates the earliest one wins.
                var mainObject = tree.FirstOrDefault(obj => obj.SourceId == datasourceId);
                if (mainObject != null)
                {
                    // Builds a separate documentmainobject holding the data-source id plus a
                    // name-and-value copy of each of the main object's attributes, then nests it
                    // under the tech document.
                    var mainObjectAttributes = new ProcessableObject(DOCUMENT_MAIN_OBJECT_CLASS, tree)
                    {
                        Name = mainObject.Name
                    };
                    techDocument.SourceId = mainObject.SourceId;
                    mainObjectAttributes.SetStringAttributeValue(TECH_DOCUMENT_MAIN_OBJECT_ID_ATTRIBUTE, datasourceId);

                    foreach (var attr in mainObject.Attributes)
                    {
                        mainObjectAttributes.Attributes.Add(new ProcessableObjectAttribute(attr.Name, attr.Value));
                    }
                    
                    techDocument.Children.Add(mainObjectAttributes);
                }
            }

            return techDocument;
        }

        /// <summary>
        /// Resolves the page's template: a missing or unparseable TemplateId yields null, otherwise
        /// the first template with an equal Id, or null if none matches.
        /// </summary>
        private Document GetPageTemplate(Page page)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));

            var templateidAttr = page.Attributes[TECH_DOCUMENT_TEMPLATE_ID_ATTRIBUTE]?.Value?.ToString();
            if (Guid.TryParse(templateidAttr, out var templateid))
            {
                return _ReportBuilder.Templates.FirstOrDefault(item => item.Id == templateid);
            }

            return null;
        }

        /// <summary>
        /// True when the item is an instance of the builder's configured DseFilter.
        /// </summary>
        private bool IsDseItem(ProcessableObject item) => item.IsInstanceOf(_ReportBuilder.Configuration.DseFilter);

        /// <summary>
        /// Reads template flags; with a null template or null TemplateData every flag stays false.
        /// </summary>
        private sealed class TechDocumentsListConfiguration
        {
            public TechDocumentsListConfiguration(Document template)
            {
                if (template?.TemplateData != null)
                {
                    // Each of the three attributes is expected to be present in TemplateData,
                    // since its Value is read without a null check.
                    var nccAttr = template.TemplateData.Attributes[TEMPLATE_FULL_CONTENTS_ATTRIBUTE];
                    // Inverse of full_contents: true gives false, while false, a missing value or
                    // a non-bool value gives true.
                    CombineOperationalCards = !(nccAttr.Value as bool?).GetValueOrDefault();
                    
                    var nttAttr = template.TemplateData.Attributes[TEMPLATE_EXCLUDE_DOCUMENTS_LISTS_ATTRIBUTE];
                    // A value that is not a bool counts as false here and for no_tl.
                    ExcludeDocumentsLists = (nttAttr.Value as bool?).GetValueOrDefault();
                    
                    var ndtAttr = template.TemplateData.Attributes[TEMPLATE_EXCLUDE_TITLE_PAGES_ATTRIBUTE];
                    ExcludeTitlePages = (ndtAttr.Value as bool?).GetValueOrDefault();
                }
            }

            public bool CombineOperationalCards { get; }

            public bool ExcludeDocumentsLists { get; }

            public bool ExcludeTitlePages { get; }
        }
    }
}

/*
 * Builds a preview of what deleting a document group would remove: descendant nodes, documents and
 * their files. The statistic class registers three items keyed by an enum. The extension method
 * fills them according to the options, either listing the objects, storing counts, or both. With
 * no options set, the items stay empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Statistic;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.Statistic
{
    public class DocumentGroupDeleteStatistic : CustomStatistic
    {
        public DocumentGroupDeleteStatistic(IDocumentGroup documentGroup, StatisticOptions options, DocumentGroupDeleteStatisticOptions optionsEx,
            IObjectIdGenerator objectIdGenerator, ICommonModelRegistry commonModelRegistry)
            : base(documentGroup, options, objectIdGenerator, commonModelRegistry)
        {
            OptionsEx = optionsEx;
        }

        public DocumentGroupDeleteStatisticOptions OptionsEx { get; }

        /// <summary>
        /// Lets callers index by the enum; the value is cast to int, matching the keys used in
        /// DefineItems.
        /// </summary>
        public IStatisticItem this[DocumentGroupDeleteStatisticItem item] => this[(int)item];

        public override void DefineItems()
        {
            AddItem((int)DocumentGroupDeleteStatisticItem.GroupsWillBeDeleted, StringResources.DocumentGroupsWillBeDeleted);
            AddItem((int)DocumentGroupDeleteStatisticItem.DocumentsWillBeDeleted, StringResources.DocumentDocumentsWillBeDeleted);
            AddItem((int)DocumentGroupDeleteStatisticItem.FilesWillBeDeleted, StringResources.DocumentFilesWillBeDeleted);
        }
    }

    public static class DocumentGroupDeleteStatisticExtensions
    {
        public static DocumentGroupDeleteStatistic GetStatistic(this IDocumentGroup documentGroup, StatisticOptions options,
            DocumentGroupDeleteStatisticOptions optionsEx, IObjectIdGenerator objectIdGenerator, ICommonModelRegistry commonModelRegistry)
        {
            var result = new DocumentGroupDeleteStatistic(documentGroup, options, optionsEx, objectIdGenerator, commonModelRegistry);

            if (result.Options != StatisticOptions.None)
            {
                // The groups item takes AllChildNodes as returned, without filtering by type, and
                // does not include the group being deleted.
                UpdateResult(documentGroup.AllChildNodes, result, DocumentGroupDeleteStatisticItem.GroupsWillBeDeleted);
                // The group itself is included here so its own documents are counted. For example,
                // a group with no documents and two subgroups, each holding three documents of two
                // files, yields 6 documents and 12 files.
                var groups = new List<IDocumentGroup> { documentGroup };
                groups.AddRange(documentGroup.AllChildNodes.OfType<IDocumentGroup>());
                var docs = groups.SelectMany(item => item.ChildElements).ToArray();
                UpdateResult(docs, result, DocumentGroupDeleteStatisticItem.DocumentsWillBeDeleted);
                // Each child element is cast to IDocument; an element of another type throws
                // InvalidCastException.
                UpdateResult(docs.SelectMany(element => ((IDocument)element).Files), result, DocumentGroupDeleteStatisticItem.FilesWillBeDeleted);
            }

            return result;
        }

        private static void UpdateResult(IEnumerable<object> collection, DocumentGroupDeleteStatistic result,
            DocumentGroupDeleteStatisticItem statisticItem)
        {
            var doList = result.Options.HasFlag(StatisticOptions.Objects);
            var doCount = result.Options.HasFlag(StatisticOptions.Count);
            // The sequence is materialized once, so listing and counting see the same objects
            // without enumerating the source twice; an array is reused as is.
            var objects = collection as object[] ?? collection.ToArray();

            if (doList)
                result[statisticItem].AddRange(objects);

            // Count is the number of materialized objects, and it is set independently of whether
            // the objects were also listed.
            if (doCount)
                result[statisticItem].Count = objects.Length;
        }
    }
}

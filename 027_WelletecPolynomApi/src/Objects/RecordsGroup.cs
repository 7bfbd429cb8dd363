/*
 * Abstract API object for a group of records, exposing child timed record groups and event records
 * as read-only collections. Each property passes its metadata entry and its own backing field by
 * reference to the inherited EnsureManagedCollection helper.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Класс группы записей 
    /// </summary>
    internal abstract class RecordsGroup : ApiObject, IRecordsGroup
    {
        /// <summary>
        /// Starts null and is written only through the ref argument in the Children getter.
        /// </summary>
        private ManagedApiCollection _children;
        private ManagedApiCollection _eventRecords;

        protected RecordsGroup(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        {
        }

        /// <summary>
        /// Дочерние вспомогательные элементы
        /// </summary>
        public IApiReadOnlyCollection<ITimedRecordsGroup> Children
        {
            get { return EnsureManagedCollection<ITimedRecordsGroup>(Meta.RecordsGroup.Children, ref _children); }
        }

        /// <summary>
        /// Записи событий группы
        /// </summary>
        public IApiReadOnlyCollection<IEventRecord> EventRecords
        {
            // Uses a separate field from Children, so the two collections are kept apart.
            get { return EnsureManagedCollection<IEventRecord>(Meta.RecordsGroup.EventRecords, ref _eventRecords); }
        }
    }
}

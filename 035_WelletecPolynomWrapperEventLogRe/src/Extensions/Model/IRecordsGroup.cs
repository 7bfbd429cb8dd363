/*
 * Declares a node of the records tree: its data object, child timed groups, the event records it
 * holds directly, and an Update method.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model
{
    public interface IRecordsGroup : IModelObject
    {
        IRecordsGroupData Data { get; }
        IModelCollection<ITimedRecordsGroup> Children { get; }
        IModelCollection<IEventRecord> EventRecords { get; }

        void Update();
    }
}

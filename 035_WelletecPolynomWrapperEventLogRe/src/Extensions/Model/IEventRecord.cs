/*
 * Declares one logged event: its time, message and type, and the logged object as an id plus type
 * id and as an object. It also has a Guid reference with its resolved form, a settable owning
 * group, and a result and user from its bases.
 */
using System;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model
{
    public interface IEventRecord : IRecordWithResult, IRecordWithUser
    {
        IEventRecordData Data { get; }
        DateTime DateTime { get; set; }
        int LoggedObjectId { get; set; }
        short LoggedTypeId { get; set; }
        IModelObject LoggedObject { get; }
        string Message { get; set; }
        Guid ReferenceId { get; set; }
        IReference Reference { get; }
        EventRecordTypes Type { get; set; }
        IRecordsGroup RecordsGroup { get; set; }
    }
}

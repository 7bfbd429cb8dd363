using System;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.EventLogRecords;
using Welletec.Polynom.Wrapper.FullMdm.Base;
using WrapperRecordsGroup = Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model.IRecordsGroup;

namespace Welletec.Polynom.Api.Service
{
    /// <summary>
    /// Records added to a group of the event log directly (TimedRecordsGroupImpl), in the form the API gives
    /// them: the session's event log registry makes them under the group's wrapper, as the root's directly
    /// added sessions (EventLogRootSource).
    /// </summary>
    public static partial class ApiObjectCreateMembers
    {
        extension(ITimedRecordsGroup apiObject)
        {
            public ITransactionRecordsGroup AddTransactionRecordsGroupDirectly(DateTime openingDateTime, DateTime closingDateTime, TransactionRecordsGroupResult result) =>
                apiObject.ToApiObject<ITransactionRecordsGroup>(((ApiObjectProxy)(object)apiObject).Factory.Registry.EventLogRecordsModelRegistry
                    .CreateTransactionRecordsGroup(apiObject.GetWrapper<WrapperRecordsGroup>()!, openingDateTime, closingDateTime, (TransactionResultTypes)result));

            public IEventRecord AddEventRecordDirectly(string message, DateTime dateTime, IApiObject loggedObject, EventRecordType type, IReference reference) =>
                apiObject.ToApiObject<IEventRecord>(((ApiObjectProxy)(object)apiObject).Factory.Registry.EventLogRecordsModelRegistry
                    .CreateEventRecord(apiObject.GetWrapper<WrapperRecordsGroup>()!, message, dateTime, loggedObject.GetWrapper<IIdentificable>()?.ObjectId ?? 0,
                        loggedObject.GetWrapper<IIdentificable>()?.TypeId ?? 0, (EventRecordTypes)type,
                        reference.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReference>()?.Id ?? Guid.Empty));
        }
    }
}

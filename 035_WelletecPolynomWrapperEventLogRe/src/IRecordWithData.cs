using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.EventLogRecords
{
    /// <summary>
    /// Data of an event log record whose model object derives a result (IRecordWithResult).
    /// </summary>
    public interface IRecordWithResultData : ICoreObject, Welletec.Polynom.Engine.Common.Interfaces.IObjectIdentifier
    {
    }

    /// <summary>
    /// Data of an event log record whose model object derives its user (IRecordWithUser).
    /// </summary>
    public interface IRecordWithUserData : ICoreObject, Welletec.Polynom.Engine.Common.Interfaces.IObjectIdentifier
    {
    }
}

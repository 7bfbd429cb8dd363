/*
 * Extends IRecordsGroupImpl with an ITimedRecordsGroup property; ITransactionRecordsGroupImpl
 * builds on this contract.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
    internal interface ITimedRecordsGroupImpl:
        IRecordsGroupImpl
    {
        ITimedRecordsGroup TimedRecordsGroup { get; }
    }
}

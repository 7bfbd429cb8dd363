/*
 * Treats the event log root as a records group and exposes its wrapper-layer object through a
 * getter.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IEventLogRootImpl : IRecordsGroupImpl
{
    IEventLogRoot EventLogRoot { get; }
}

/*
 * Specializes the tree contract for the event log and exposes the wrapper-layer event log tree.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IEventLogTreeImpl : ITreeImpl
{
    IEventLogTree EventLogTree { get; }
}

/*
 * Declares a read-only contract exposing a dictionary from each EventKind to one message string;
 * dictionary keys keep kinds unique.
 */
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model.Resources;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model
{
    public interface IEventKindToMessagesMapper
    {
        Dictionary<EventKind, string> EventByKindMessageFoundations { get; }
    }
}


/*
 * Declares a log tree that filters by text and an optional time window, and reports the window it
 * applied.
 */
namespace Welletec.Polynom.Api;

public interface IEventLogTree : ITree, IApiObject
{
    DateTime? FilteredFrom { get; }
    DateTime? FilteredTo { get; }
    void Filter(string filterString, DateTime? from, DateTime? to);
}

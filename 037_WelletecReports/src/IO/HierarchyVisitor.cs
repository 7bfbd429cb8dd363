using OpenMcdf;

namespace Welletec.Reports.IO;

/// <summary>
/// A delegate that can handle a work on discovered compound file item.
/// </summary>
/// <param name="item">Any compound file item: stream, storage or info</param>
internal delegate void VisitedEntryAction(EntryInfo item);

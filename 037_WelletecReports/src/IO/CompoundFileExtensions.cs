using OpenMcdf;

namespace Welletec.Reports.IO;

/// <summary>
/// The compound file calls the reader makes, over OpenMcdf 3 (which dropped GetStream/GetData/VisitEntries).
/// </summary>
internal static class CompoundFileExtensions
{
    /// <summary>The stream of that name, or null when the storage has none.</summary>
    public static CfbStream GetStream(this Storage storage, string name) => storage.TryOpenStream(name, out var stream) ? stream : null;

    public static byte[] GetData(this CfbStream stream)
    {
        using var buffer = new MemoryStream();
        stream.Position = 0;
        stream.CopyTo(buffer);
        return buffer.ToArray();
    }

    public static void VisitEntries(this Storage storage, VisitedEntryAction action, bool recursive)
    {
        foreach (var entry in storage.EnumerateEntries().ToList())
        {
            action(entry);
            if (recursive && entry.Type == EntryType.Storage)
                storage.OpenStorage(entry.Name).VisitEntries(action, true);
        }
    }
}

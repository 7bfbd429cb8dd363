namespace Welletec.GARVANEX.Common.Diagnostics;

public abstract partial class DiagnosticProviderBase
{
    private int _compactedAtLastSnapshot;

    /// <summary>
    /// Получает информацию о сборщике мусора (последняя сборка и размеры поколений в МБ).
    /// CompactedSinceLastSnapshot counts compacting collections seen since the previous call.
    /// </summary>
    public virtual GcInfo GetGcInfo()
    {
        const long mb = 1024 * 1024;
        var info = GC.GetGCMemoryInfo();
        var generations = info.GenerationInfo;
        // A compacting collection is counted once, when a call first sees its index.
        bool newGc = Interlocked.Exchange(ref _lastGcIndex, info.Index) != info.Index;
        int compactedCount = newGc && info.Compacted ? Interlocked.Increment(ref _compactedCount) : _compactedCount;
        var result = new GcInfo
        {
            TotalMemoryMB = GC.GetTotalMemory(false) / mb,
            Gen0Collections = GC.CollectionCount(0),
            Gen1Collections = GC.CollectionCount(1),
            Gen2Collections = GC.CollectionCount(2),
            Gen0SizeMB = generations.Length > 0 ? generations[0].SizeAfterBytes / mb : 0,
            Gen1SizeMB = generations.Length > 1 ? generations[1].SizeAfterBytes / mb : 0,
            Gen2SizeMB = generations.Length > 2 ? generations[2].SizeAfterBytes / mb : 0,
            FragmentedMemoryMB = info.FragmentedBytes / mb,
            HeapSizeMB = info.HeapSizeBytes / mb,
            TotalAvailableMemoryMB = info.TotalAvailableMemoryBytes / mb,
            MemoryLoad = info.TotalAvailableMemoryBytes > 0 ? (int)(info.MemoryLoadBytes * 100 / info.TotalAvailableMemoryBytes) : 0,
            PauseTimePercentage = info.PauseTimePercentage,
            Index = info.Index,
            Generation = info.Generation,
            Compacted = info.Compacted,
            CompactedCount = compactedCount,
            CompactedSinceLastSnapshot = compactedCount - Interlocked.Exchange(ref _compactedAtLastSnapshot, compactedCount),
            Concurrent = info.Concurrent,
        };
        return result;
    }

    private int _compactedCount;
    private long _lastGcIndex;
}

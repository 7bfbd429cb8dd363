/*
 * Deletes registered files once their lifetime has passed. A timer that the static constructor
 * creates checks every five minutes, so a file can outlive its expiry by up to about five minutes.
 * Registering the same path again replaces its expiry. Entries for files that no longer exist are
 * dropped. A failed delete is logged and the entry stays, so it is tried again on the next pass.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using System.Timers;

namespace Welletec.GARVANEX.Common;

public static class TempFileManager
{
    private static readonly ConcurrentDictionary<string, DateTime> _filesToDelete = new();
    private static System.Threading.Timer? _cleanupTimer;
    
    static TempFileManager()
    {
        // The static constructor runs on the first use of the class, and the first check comes
        // five minutes after that.
        _cleanupTimer = new System.Threading.Timer(CleanupExpiredFiles, null,
            TimeSpan.FromMinutes(5), TimeSpan.FromMinutes(5));
    }
    
    public static void RegisterFile(string filePath, TimeSpan lifetime)
    {
        _filesToDelete[filePath] = DateTime.UtcNow.Add(lifetime);
    }
    
    private static void CleanupExpiredFiles(object? state)
    {
        var now = DateTime.UtcNow;
        // ToList takes a snapshot, so entries can be removed while the loop runs.
        var expired = _filesToDelete
            .Where(kvp => kvp.Value <= now)
            .ToList();

        foreach (var kvp in expired)
        {
            try
            {
                if (File.Exists(kvp.Key))
                {
                    File.Delete(kvp.Key);
                    _filesToDelete.TryRemove(kvp.Key, out _);
                    CommonData.LogInfo("Удален просроченный файл: " + kvp.Key);
                }
                else
                {
                    _filesToDelete.TryRemove(kvp.Key, out _);
                }
            }
            catch (Exception ex)
            {
                CommonData.LogError("Не удалось удалить " + kvp.Key + ": " + ex.Message + "");
            }
        }
    }
}

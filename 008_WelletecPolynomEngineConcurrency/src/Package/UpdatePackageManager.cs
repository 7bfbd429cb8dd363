/*
 * Keeps in memory the update packages that sessions exchange, grouped by concurrency mode and
 * keyed by package id, and tracks which packages each session has already applied or skipped. Read
 * pulls new rows from the database through the repository and files them under ReadWrite through
 * Add, while Write stores a local package and caches its object form. GetUpdatePackages hands an
 * item the packages from other sessions created after its last database update, sorted by creation
 * time. ClearPackages deletes old rows and drops the in-memory packages that every listed session
 * has applied. All shared state is guarded by one monitor lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Engine.Concurrency.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Engine.Concurrency.Package;

internal class UpdatePackageManager : IDisposable
{
    /// <summary>
    /// A single monitor guards every dictionary and set below; GetAppiedPackages takes it again
    /// while already held, which Monitor allows.
    /// </summary>
    private readonly object _lock = new();
    /// <summary>
    /// Outer key is the mode, inner key the package id; because Add uses TryAdd, the first data
    /// stored for an id within a mode is kept.
    /// </summary>
    private readonly Dictionary<ConcurrencyMode, Dictionary<Guid, UpdatePackageData>> _updatePackageDatas = new();
    /// <summary>
    /// Object form of packages by id, with a 30-second time span; ConvertToUpdatePackage fills it
    /// on demand and Write seeds it directly.
    /// </summary>
    private readonly ObjectCache<Guid, UpdatePackage> _updatePackages = new(TimeSpan.FromSeconds(30),
                                                                            ObjectCacheOptions.None);
    /// <summary>
    /// Per item id, the ids of packages that item has applied or that GetUpdatePackages decided it
    /// should never receive.
    /// </summary>
    private readonly Dictionary<Guid, HashSet<Guid>> _appliedPackages = new();

    public UpdatePackageManager(IDriver driver, UpdatePackageFactory updatePackageFactory)
    {
        UpdatePackageRepository = new UpdatePackageRepository(driver, updatePackageFactory);
        // Ids already held in memory or marked applied; Read passes this set as the skip list so
        // known rows are not loaded twice.
        AllPacketsIds = [];
    }

    /// <summary>
    /// Clears the mode dictionaries and known ids but not the applied sets or the object cache, so
    /// a later Read can load rows that were skipped before.
    /// </summary>
    public void Reset()
    {
        lock (_lock)
        {
            _updatePackageDatas.Clear();
            AllPacketsIds.Clear();
        }
    }

    private UpdatePackageRepository UpdatePackageRepository { get; }
    private HashSet<Guid> AllPacketsIds { get; }

    /// <summary>
    /// Rows come back from the mapper already tagged ReadWrite, and Add is called while the lock is
    /// held.
    /// </summary>
    public void Read(Guid sessionId, DateTime lastReadTime)
    {
        lock (_lock)
        {
            foreach (var package in UpdatePackageRepository.GetUpdatePackages(sessionId, lastReadTime, AllPacketsIds))
            {
                Add(ConcurrencyMode.ReadWrite, package);
            }
        }
    }

    /// <summary>
    /// The repository returns null for an empty package, but the cache is still reset under the
    /// package id. The returned data reaches GetUpdatePackages only if it is later passed to Add.
    /// </summary>
    public UpdatePackageData Write(ITransactionScope scope, UpdatePackage package, bool writeToDb)
    {
        lock (_lock)
        {
            var data = UpdatePackageRepository.Insert(scope, package, writeToDb);
            _updatePackages.Reset(package.Id, package);
            return data;
        }
    }

    /// <summary>
    /// A duplicate id in the same mode is ignored, yet the id is recorded in AllPacketsIds in every
    /// case.
    /// </summary>
    public void Add(ConcurrencyMode mode, UpdatePackageData package)
    {
        lock (_lock)
        {
            if (!_updatePackageDatas.TryGetValue(mode, out var packages))
            {
                packages = [];
                _updatePackageDatas.Add(mode, packages);
            }

            packages.TryAdd(package.Id, package);
            AllPacketsIds.Add(package.Id);
        }
    }

    /// <summary>
    /// Ascending by CreateTime; List.Sort is not stable, so packages with equal times have no fixed
    /// relative order.
    /// </summary>
    private static void SortPackages(List<UpdatePackage> packets)
    {
        if (packets.Count == 0)
        {
            return;
        }

        packets.Sort((x, y) => DateTime.Compare(x.CreateTime, y.CreateTime));
    }

    /// <summary>
    /// Returns the cached object when present; otherwise it builds one from the stored fields
    /// through the factory and caches it.
    /// </summary>
    private UpdatePackage ConvertToUpdatePackage(UpdatePackageData updatePackageData) =>
        _updatePackages.Get(updatePackageData.Id)
        ?? _updatePackages.Set(updatePackageData.Id,
                               UpdatePackageRepository.Mapper.UpdatePackageFactory.Create(updatePackageData.Id,
                                   updatePackageData.OwnerId,
                                   updatePackageData.SessionId,
                                   updatePackageData.CreateTime,
                                   updatePackageData.StorageHash,
                                   updatePackageData.Body,
                                   updatePackageData.ConcurrencyMode));

    /// <summary>
    /// For one mode, each package not yet applied by the item is returned only if it came from
    /// another session and was created after the item's DbLastUpdateTime. For example, with a
    /// DbLastUpdateTime of 10:00, a foreign package from 10:05 is returned, while one from 09:59 or
    /// the item's own is marked applied and skipped from then on. Returned packages are not marked
    /// here, so they are offered again until SetAppliedPackages records them.
    /// </summary>
    private List<UpdatePackage> InnerGetUpdatePackages(ConcurrencyMode concurrencyMode, IAbleToUpdateConcurrencyItem item)
    {
        var result = new List<UpdatePackage>();
        if (!_updatePackageDatas.TryGetValue(concurrencyMode, out var packages) || packages.Count == 0)
        {
            return result;
        }

        var appiedPackages = GetAppiedPackages(item.Id);

        // Skipped ids are collected first and recorded after the loop, because the Where filter
        // reads the applied set lazily while iterating.
        var deletedPackges = new List<Guid>();

        foreach (var package in packages.Values.Where(package => !appiedPackages.Contains(package.Id)))
        {
            if (package.SessionId != item.Id && package.CreateTime > item.SessionInfo.DbLastUpdateTime)
            {
                result.Add(ConvertToUpdatePackage(package));
            }
            else
            {
                deletedPackges.Add(package.Id);
            }
        }

        SetAppliedPackages(item.Id, deletedPackges);

        SortPackages(result);

        return result;
    }

    /// <summary>
    /// ExclusiveRead items get every mode merged and re-sorted, other concurrency items get only
    /// their own mode, and anything else gets ReadWrite followed by Write, each part sorted on its
    /// own.
    /// </summary>
    public List<UpdatePackage> GetUpdatePackages(IAbleToUpdateConcurrencyItem item)
    {
        lock (_lock)
        {
            if (item is IConcurrencyItem { ConcurrencyMode: ConcurrencyMode.ExclusiveRead })
            {
                // A space that only reads (the full-text index) follows the packages of every mode.
                var all = _updatePackageDatas.Keys.ToList().SelectMany(mode => InnerGetUpdatePackages(mode, item)).ToList();
                SortPackages(all);
                return all;
            }

            if (item is IConcurrencyItem cItem)
            {
                return InnerGetUpdatePackages(cItem.ConcurrencyMode, item);
            }

            var result = InnerGetUpdatePackages(ConcurrencyMode.ReadWrite, item);
            result.AddRange(InnerGetUpdatePackages(ConcurrencyMode.Write, item));
            return result;
        }
    }

    /// <summary>
    /// Returns the live set, creating and registering an empty one on first use; callers change it
    /// in place.
    /// </summary>
    private HashSet<Guid> GetAppiedPackages(Guid sessionId)
    {
        lock (_lock)
        {
            if (_appliedPackages.TryGetValue(sessionId, out var result))
            {
                return result;
            }

            result = [];
            _appliedPackages.Add(sessionId, result);
            return result;
        }
    }

    /// <summary>
    /// An empty list returns before taking the lock. Ids also go into AllPacketsIds, so Read skips
    /// them in the database.
    /// </summary>
    public void SetAppliedPackages(Guid sessionId, IReadOnlyList<Guid> packageIds)
    {
        if (packageIds.Count == 0)
        {
            return;
        }

        lock (_lock)
        {
            var list = GetAppiedPackages(sessionId);

            foreach (var id in packageIds)
            {
                list.Add(id);
                AllPacketsIds.Add(id);
            }
        }
    }

    internal void RemoveApplyPackages(Guid sessionId)
    {
        lock (_lock)
        {
            _appliedPackages.Remove(sessionId);
        }
    }

    /// <summary>
    /// The database delete runs only for ReadWrite mode and outside the monitor, relying on the
    /// repository's own lock. In memory, a package older than minRemoteLastUpdateTime is dropped
    /// when every listed session that has an applied set contains it. Sessions without a set are
    /// ignored, so if none has one, every old package is dropped. Errors are logged as warnings and
    /// not rethrown.
    /// </summary>
    internal void ClearPackages(ConcurrencyMode concurrencyMode, DateTime minRemoteLastUpdateTime, HashSet<Guid> sessionIds)
    {
        try
        {
            if (concurrencyMode == ConcurrencyMode.ReadWrite)
            {
                UpdatePackageRepository.Delete(minRemoteLastUpdateTime);
            }

            lock (_lock)
            {
                if (!_updatePackageDatas.TryGetValue(concurrencyMode, out var packages))
                {
                    return;
                }

                var appliedPackages = new List<HashSet<Guid>>(sessionIds.Count);
                foreach (var item in sessionIds)
                {
                    if (_appliedPackages.TryGetValue(item, out var applyPackage))
                    {
                        appliedPackages.Add(applyPackage);
                    }
                }

                // ToList snapshots the matches so the dictionary can be changed inside the loop.
                foreach (var package in packages.Values.Where(t => t.CreateTime < minRemoteLastUpdateTime).ToList())
                {
                    var isInAll = true;
                    foreach (var list in appliedPackages)
                    {
                        isInAll = list.Contains(package.Id);
                        if (!isInAll)
                        {
                            break;
                        }
                    }

                    // The id is removed everywhere it is tracked, so the applied sets stop growing
                    // with cleared packages.
                    if (isInAll)
                    {
                        packages.Remove(package.Id);
                        _updatePackages.Remove(package.Id, true);

                        AllPacketsIds.Remove(package.Id);

                        foreach (var list in appliedPackages)
                        {
                            list.Remove(package.Id);
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Current.Warn("[ConcurrencyManager.ClearPackages] : " + ex.Message);
        }
    }

    /// <summary>
    /// Disposes without taking the lock.
    /// </summary>
    public void Dispose()
    {
        _updatePackages?.Dispose();
        UpdatePackageRepository?.Dispose();
    }
}

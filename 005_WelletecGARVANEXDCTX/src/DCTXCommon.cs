/*
 * Keeps the latest installed-products list, a baseline list and the difference between them, all
 * in static properties shared across the process. Each update fetches a fresh list from
 * GetInstallService, then under one lock makes it the current list and rebuilds the difference
 * against the baseline. The baseline is set only while it is null, so differences accumulate
 * across updates until SaveConfirmation moves the current list into it. PartialProductComparer
 * pairs products, and CheckChanged, PatchesEquals and FeaturesEquals decide whether a paired
 * product has changed.
 */
using Welletec.GARVANEX.DCTX.Collectors;
using Welletec.GARVANEX.DCTX.Comparers;
using Welletec.GARVANEX.DCTX.Executers;
using Welletec.GARVANEX.Grpc;
using Proto;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.DCTX;

public static class DCTXCommon
{
    public static INSTALLED_PRODUCTS? InstalledProductsCache { get; set; } = null;
    /// <summary>
    /// Baseline for Compare; written only under locker.
    /// </summary>
    private static INSTALLED_PRODUCTS? _installedProductsCacheOld { get; set; } = null;
    public static INSTALLED_PRODUCTS? InstalledProductsCacheChanged { get; set; } = null;

    private static object locker = new();

    /// <summary>
    /// Для отправки неотвеченных сообщений, по идее через этот экземпляр класса для Root.Rootcontext, доступ к которому внутри DoctxMsg затруднен..
    /// </summary>
    public static IRootContext? SenderContext { get; set; }

    public static Collector Collector { get; set; }

    public static Executer Executer { get; set; }

    public static void UpdateInstalledProductsCache(string eventMsg, string source, bool immediately)
    {
        // The fetch runs outside the lock; only the swap and the comparison are serialized.
        INSTALLED_PRODUCTS installed = GetInstallService.Request(eventMsg, source, immediately);
        lock (locker)
        {
            // On the first update both lists are null, so the baseline stays null and the
            // difference is empty; the second update makes the first fetched list the baseline.
            _installedProductsCacheOld ??= InstalledProductsCache;

            InstalledProductsCache = installed;
            InstalledProductsCache.Difference = false;

            Compare();
        }
    }

    public static async Task UpdateInstalledProductsCacheAsync(EVENT ev, string source, bool immediately = false, int waitorIndex = 0)
    {
        INSTALLED_PRODUCTS installed = await GetInstallService.RequestAsync(ev, source, immediately, waitorIndex);
        lock (locker)
        {
            _installedProductsCacheOld ??= InstalledProductsCache;

            InstalledProductsCache = installed;
            InstalledProductsCache.Difference = false;

            Compare();
        }
    }

    public static async Task UpdateInstalledProductsCacheAsync(string eventMsg, string source, bool immediately = false, int waitorIndex = 0)
    {
        INSTALLED_PRODUCTS installed = await GetInstallService.RequestAsync(eventMsg, source, immediately, waitorIndex);
        lock (locker)
        {
            _installedProductsCacheOld ??= InstalledProductsCache;

            InstalledProductsCache = installed;
            InstalledProductsCache.Difference = false;

            Compare();
        }
    }

    public static uint GetHashCodeProducts32(INSTALLED_PRODUCTS products)
    {
        uint res = 0;
        // Zero is returned both for a missing list and for a null Items collection.
        if (products is not null && products.Items is not null)
        {
            res = CrcCalculator.GetHashCrc32(products);
        }
        return res;
    }

    public static ulong GetHashCodeProducts64(INSTALLED_PRODUCTS products)
    {
        ulong res = 0;
        if (products is not null && products.Items is not null)
        {
            res = CrcCalculator.GetHashCrc64(products);
        }
        return res;
    }

    public static GetInstallService GetInstallService { get; set; }

    /// <summary>
    /// Фиксируем текущий клэш как старый
    /// </summary>
    public static void SaveConfirmation()
    {
        // After this call, the next update compares against the list that is current now.
        lock (locker)
        {
            _installedProductsCacheOld = InstalledProductsCache;
        }
    }

    /// <summary>
    /// Сравниваем текущий клэш и старый и формируем новый рузультирующий
    /// Должен вызываться только для залоченых данных
    /// </summary>
    private static void Compare()
    {
        // Also empties the previous difference object, so any holder of that reference sees it
        // cleared.
        InstalledProductsCacheChanged?.Items?.Clear();
        // The new difference is built from the current list, then its items are emptied and
        // Difference marks it as a change list.
        InstalledProductsCacheChanged = new INSTALLED_PRODUCTS(InstalledProductsCache);
        InstalledProductsCacheChanged.Items.Clear();
        InstalledProductsCacheChanged.Difference = true;

        // кэша ещё нет
        if (_installedProductsCacheOld is null)
        {
            return;
        }

        // кэша не может не быть - или он пуст, но не null, или он есть
        if (InstalledProductsCache is null)
        {
            return;
        }

        PartialProductComparer comp = new();
        // Example: baseline {A, B} and current {B2, C}, where B2 pairs with B and differs in
        // InstallDate. B is listed as Changed, A as Removed, then C as Added.
        HashSet<INSTALLED_PRODUCT> subset = InstalledProductsCache.Items.ToHashSet(comp);
        // старое выкинем, посмотрим что осталось
        foreach (INSTALLED_PRODUCT old in _installedProductsCacheOld.Items)
        {
            if (subset.TryGetValue(old, out INSTALLED_PRODUCT? curr))
            {
                if (CheckChanged(old, curr))
                {
                    old.ChangeState = CollectChangeState.Changed;
                    // The baseline object is the one that is marked and listed, so ChangeState is
                    // set on the baseline entries themselves.
                    InstalledProductsCacheChanged.Items.Add(old);
                }
                subset.Remove(old);
            }
            else
            {
                old.ChangeState = CollectChangeState.Removed;
                InstalledProductsCacheChanged.Items.Add(old);
            }
        }
        // теперь всё что осталось в новом - добавленное
        foreach (INSTALLED_PRODUCT curr in subset)
        {
            // Added entries are the current list's own objects, marked in place.
            curr.ChangeState = CollectChangeState.Added;
            InstalledProductsCacheChanged.Items.Add(curr);
        }
    }

    /// <summary>
    /// Returns true when the products share ProductCode, ProductName and ProductVersion but differ
    /// in another field, in KeyId, or in patches or features. It returns false if any of those
    /// three differ, and true when both are null.
    /// </summary>
    private static bool CheckChanged(INSTALLED_PRODUCT x, INSTALLED_PRODUCT y)
    {
        // both are null
        if (x is null && y is null)
            return true;
        // one or other is null
        if (x is null || y is null)
            return false;

        if (x.ProductCode != y.ProductCode) return false;
        if (x.ProductName != y.ProductName) return false;
        if (x.ProductVersion != y.ProductVersion) return false;

        if (x.UpgradeCode != y.UpgradeCode) return true;
        if (x.PackageCode != y.PackageCode) return true;
        if (x.IsX64 != y.IsX64) return true;
        if (x.InstallDate != y.InstallDate) return true;
        if (x.Language != y.Language) return true;
        if (x.InstallLocation != y.InstallLocation) return true;
        if (x.InstallSource != y.InstallSource) return true;
        if (x.LocalPackage != y.LocalPackage) return true;
        if (x.IsWelletecProduct != y.IsWelletecProduct) return true;
        if (x.IsWelletecComplexProduct != y.IsWelletecComplexProduct) return true;
        if (x.ManagedBy != y.ManagedBy) return true;
        if (x.Installer != y.Installer) return true;
        if (x.QuietUninstall != y.QuietUninstall) return true;
        if (x.InstallForUser != y.InstallForUser) return true;
        if (x.RegistryPath != y.RegistryPath) return true;

        // Patches and features are compared only after every scalar field has matched.
        if (x.KeyId != y.KeyId) return true;

        //равны и по патчам, и по фичам - т.е. ничего по ним не различается
        if (PatchesEquals(x.Patches, y.Patches) && FeaturesEquals(x.Features, y.Features)) return false;

        // всё равно не равны..
        return true;
    }

    static bool FeaturesEquals(INSTALLED_FEATURES x, INSTALLED_FEATURES y)
    {
        // both are null
        if (x is null && y is null)
            return true;
        // one or other is null
        if (x is null || y is null)
            return false;

        // Order does not matter: each x feature must equal some y feature on Name, Display,
        // ParentName, State and KeyId, and items are not paired off one to one.
        if (x.Items.Count != y.Items.Count)
            return false;

        foreach (var xnext in x.Items)
        {
            bool found = false;
            foreach (var ynext in y.Items)
            {
                if (xnext.Name.Equals(ynext.Name) && xnext.Display.Equals(ynext.Display) &&
                    xnext.ParentName.Equals(ynext.ParentName) && xnext.State == ynext.State &&
                    xnext.KeyId == ynext.KeyId)
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                return false;
            }
        }
        return true;
    }

    static bool PatchesEquals(INSTALLED_PATCHES x, INSTALLED_PATCHES y)
    {
        // both are null
        if (x is null && y is null)
            return true;
        // one or other is null
        if (x is null || y is null)
            return false;

        if (x.Items.Count != y.Items.Count)
            return false;

        // Patches are matched by PatchCode; a code with no partner in the other list makes
        // them unequal.
        foreach (var xnext in x.Items)
        {
            bool found = false;
            foreach (var ynext in y.Items)
            {
                // Every y patch with the same code must fully equal xnext, so a repeated code in y
                // has to match on each copy.
                if (xnext.PatchCode == ynext.PatchCode)
                {
                    found = true;
                    if (!PatchEquals(xnext, ynext))
                    {
                        return false;
                    }
                }
            }
            if (!found)
            {
                return false;
            }
        }

        return true;
    }

    static bool PatchEquals(INSTALLED_PATCH x, INSTALLED_PATCH y)
    {
        // both are null
        if (x is null && y is null)
            return true;
        // one or other is null
        if (x is null || y is null)
            return false;

        if (x.PatchCode != y.PatchCode)
            return false;
        if (x.DisplayName != y.DisplayName)
            return false;
        if (!x.InstallDate.Equals(y.InstallDate))
            return false;
        if (x.LocalPackage != y.LocalPackage)
            return false;
        if (x.State != y.State)
            return false;
        if (x.IsObsoleted != y.IsObsoleted)
            return false;
        if (x.IsSuperseded != y.IsSuperseded)
            return false;
        if (x.KeyId != y.KeyId)
            return false;

        return true;
    }
}

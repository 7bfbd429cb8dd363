/*
 * Compares two INSTALLED_PRODUCT messages field by field, including their nested patch and feature
 * lists, for use wherever full equality is needed. Features match regardless of order, and patches
 * are compared in full only when they share a PatchCode. GetHashCode XORs the hashes of fields
 * that differ from their default values, and nested lists are folded in with helpers that are also
 * order-independent.
 */
using Welletec.GARVANEX.Grpc;

using System.Collections.Generic;

namespace Welletec.GARVANEX.DCTX.Comparers
{
    public class ProductComparerFull : IEqualityComparer<INSTALLED_PRODUCT>
    {
        /// <summary>
        /// Two nulls are equal and a single null is not. After that, the first differing field ends
        /// the comparison with false.
        /// </summary>
        public bool Equals(INSTALLED_PRODUCT x, INSTALLED_PRODUCT y)
        {
            if (x == null && y == null) return true;
            if (x == null || y == null) return false;

            // Check primitive fields
            if (x.ProductCode != y.ProductCode) return false;
            if (x.UpgradeCode != y.UpgradeCode) return false;
            if (x.PackageCode != y.PackageCode) return false;
            if (x.ProductName != y.ProductName) return false;
            if (x.ProductVersion != y.ProductVersion) return false;
            if (x.IsX64 != y.IsX64) return false;
            if (x.InstallDate != y.InstallDate) return false;
            if (x.Language != y.Language) return false;
            if (x.InstallLocation != y.InstallLocation) return false;
            if (x.InstallSource != y.InstallSource) return false;
            if (x.LocalPackage != y.LocalPackage) return false;
            if (x.IsWelletecProduct != y.IsWelletecProduct) return false;
            if (x.IsWelletecComplexProduct != y.IsWelletecComplexProduct) return false;
            if (x.ManagedBy != y.ManagedBy) return false;
            if (x.Installer != y.Installer) return false;
            if (x.QuietUninstall != y.QuietUninstall) return false;
            if (x.InstallForUser != y.InstallForUser) return false;
            if (x.RegistryPath != y.RegistryPath) return false;
            if (x.KeyId != y.KeyId) return false;

            // Compare patches
            if (!PatchesEquals(x.Patches, y.Patches)) return false;

            // Compare features
            if (!FeaturesEquals(x.Features, y.Features)) return false;

            return true;
        }

        /// <summary>
        /// Lists must have the same count, and each feature in x must have a fully matching feature
        /// in y, found anywhere in the list, so order does not matter.
        /// </summary>
        private bool FeaturesEquals(INSTALLED_FEATURES x, INSTALLED_FEATURES y)
        {
            if (x == null && y == null) return true;
            if (x == null || y == null) return false;
            if (x.Items.Count != y.Items.Count) return false;

            foreach (var fx in x.Items)
            {
                bool equal = false;
                foreach (var fy in y.Items)
                {
                    if (fx.Name.Equals(fy.Name) && fx.Display.Equals(fy.Display) &&
                        fx.ParentName.Equals(fy.ParentName) && fx.State == fy.State && fx.KeyId == fy.KeyId)
                    {
                        equal = true;
                        break;
                    }
                }
                if (!equal) return false;
            }
            return true;
        }

        /// <summary>
        /// Starts at 17 and XORs in the hash of each field that is not at its default: an empty
        /// string, zero, false or a missing message contributes nothing. Because XOR ignores order,
        /// the feature and patch hashes do not change if their items are reordered.
        /// </summary>
        public int GetHashCode(INSTALLED_PRODUCT obj)
        {
            if (obj == null) return 0;
            int hashcode = 17;
            if (obj.ProductCode.Length > 0) hashcode ^= obj.ProductCode.GetHashCode();
            if (obj.UpgradeCode.Length > 0) hashcode ^= obj.UpgradeCode.GetHashCode();
            if (obj.PackageCode.Length > 0) hashcode ^= obj.PackageCode.GetHashCode();
            if (obj.ProductName.Length > 0) hashcode ^= obj.ProductName.GetHashCode();
            if (obj.ProductVersion.Length > 0) hashcode ^= obj.ProductVersion.GetHashCode();
            if (obj.IsX64) hashcode ^= obj.IsX64.GetHashCode();
            // InstallDate is a message field and may be null, so it is checked before hashing.
            if (obj.InstallDate != null) hashcode ^= obj.InstallDate.GetHashCode();
            if (obj.Language != 0) hashcode ^= obj.Language.GetHashCode();
            if (obj.InstallLocation.Length > 0) hashcode ^= obj.InstallLocation.GetHashCode();
            if (obj.InstallSource.Length > 0) hashcode ^= obj.InstallSource.GetHashCode();
            if (obj.LocalPackage.Length > 0) hashcode ^= obj.LocalPackage.GetHashCode();
            if (obj.IsWelletecProduct) hashcode ^= obj.IsWelletecProduct.GetHashCode();
            if (obj.IsWelletecComplexProduct) hashcode ^= obj.IsWelletecComplexProduct.GetHashCode();
            if (obj.ManagedBy.Length > 0) hashcode ^= obj.ManagedBy.GetHashCode();
            if (obj.Installer != 0) hashcode ^= obj.Installer.GetHashCode();
            if (obj.QuietUninstall) hashcode ^= obj.QuietUninstall.GetHashCode();
            if (obj.InstallForUser.Length > 0) hashcode ^= obj.InstallForUser.GetHashCode();
            if (obj.RegistryPath.Length > 0) hashcode ^= obj.RegistryPath.GetHashCode();
            if (obj.KeyId != 0) hashcode ^= obj.KeyId.GetHashCode();
            // Nested lists are included only when the message is present. The helpers below fold
            // in each item's fields.
            if (obj.Patches != null) hashcode ^= GetPatchesHashCod(obj.Patches);
            if (obj.Features != null) hashcode ^= GetFeayuresHashCod(obj.Features);
            return hashcode;
        }

        /// <summary>
        /// Starts at 1 and XORs in each feature's non-default fields, so two lists with the same
        /// items in a different order hash the same, matching FeaturesEquals.
        /// </summary>
        private int GetFeayuresHashCod(INSTALLED_FEATURES features)
        {
            int hashcode = 1;
            foreach (var f in features.Items)
            {
                if (f.Name.Length > 0) hashcode ^= f.Name.GetHashCode();
                if (f.Display.Length > 0) hashcode ^= f.Display.GetHashCode();
                if (f.ParentName.Length > 0) hashcode ^= f.ParentName.GetHashCode();
                if (f.State != InstallState.Unknown) hashcode ^= f.State.GetHashCode();
                if (f.KeyId != 0) hashcode ^= f.KeyId.GetHashCode();
            }
            return hashcode;
        }

        /// <summary>
        /// Starts at 1 and XORs in each patch's non-default fields, skipping the Unknown state,
        /// false flags and a zero KeyId.
        /// </summary>
        private int GetPatchesHashCod(INSTALLED_PATCHES patches)
        {
            int hashcode = 1;
            foreach (var p in patches.Items)
            {
                if (p.PatchCode.Length > 0) hashcode ^= p.PatchCode.GetHashCode();
                if (p.DisplayName.Length > 0) hashcode ^= p.DisplayName.GetHashCode();
                if (p.InstallDate != null) hashcode ^= p.InstallDate.GetHashCode();
                if (p.LocalPackage.Length > 0) hashcode ^= p.LocalPackage.GetHashCode();
                if (p.State != PatchStates.Unknown) hashcode ^= p.State.GetHashCode();
                if (p.IsObsoleted) hashcode ^= p.IsObsoleted.GetHashCode();
                if (p.IsSuperseded) hashcode ^= p.IsSuperseded.GetHashCode();
                if (p.KeyId != 0) hashcode ^= p.KeyId.GetHashCode();
            }
            return hashcode;
        }

        /// <summary>
        /// Null handling and the count check mirror FeaturesEquals. After that, only pairs sharing
        /// a PatchCode are compared in full, and any such pair that differs makes the lists
        /// unequal.
        /// </summary>
        private bool PatchesEquals(INSTALLED_PATCHES x, INSTALLED_PATCHES y)
        {
            if (x == null && y == null) return true;
            if (x == null || y == null) return false;
            if (x.Items.Count != y.Items.Count) return false;

            foreach (var px in x.Items)
            {
                foreach (var py in y.Items)
                {
                    if (px.PatchCode == py.PatchCode && !PatchEquals(px, py))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Compares every patch field, returning false at the first difference. Two nulls are equal
        /// and a single null is not.
        /// </summary>
        public bool PatchEquals(INSTALLED_PATCH x, INSTALLED_PATCH y)
        {
            if (x == null && y == null) return true;
            if (x == null || y == null) return false;

            if (x.PatchCode != y.PatchCode) return false;
            if (x.DisplayName != y.DisplayName) return false;
            // Timestamp's != compares the dates by value, and a missing date on either side only
            // as equal to another missing one.
            if (x.InstallDate != y.InstallDate) return false;
            if (x.LocalPackage != y.LocalPackage) return false;
            if (x.State != y.State) return false;
            if (x.IsObsoleted != y.IsObsoleted) return false;
            if (x.IsSuperseded != y.IsSuperseded) return false;
            if (x.KeyId != y.KeyId) return false;

            return true;
        }
    }
}

/*
 * Computes CRC-32 and CRC-64 checksums with System.IO.Hashing and folds them into fingerprints of
 * installed-product data from the gRPC message types. Each product hash XORs the checksum of every
 * populated field onto a seed, then XORs in separate hashes of its patches and features. The
 * collection hash XORs the product hashes together. Because everything is combined with XOR, the
 * result ignores the order of products, fields and list items. The 32-bit and 64-bit paths run
 * side by side and never mix, so a stored value can only be compared with one of the same width.
 */
using System;
using System.Text;
using Welletec.GARVANEX.Grpc;

namespace Welletec.GARVANEX.DCTX.Comparers
{
    public static class CrcCalculator
    {
        /// <summary>
        /// Null and empty arrays both return 0 before the hash library is called.
        /// </summary>
        public static uint Compute32(byte[] data)
        {
            if (data == null || data.Length == 0) return 0;

            return System.IO.Hashing.Crc32.HashToUInt32(data);
        }

        public static uint Compute32(string text, Encoding? encoding = null)
        {
            if (string.IsNullOrEmpty(text))
                return 0;

            // Without an explicit encoding UTF-8 is used. The same text hashed with another
            // encoding gives other bytes and generally another CRC, so values being compared must
            // share one encoding.
            encoding ??= Encoding.UTF8;

            return Compute32(encoding.GetBytes(text));
        }

        public static ulong Compute64(byte[] data)
        {
            if (data == null || data.Length == 0) return 0;

            return System.IO.Hashing.Crc64.HashToUInt64(data);
        }

        public static ulong Compute64(string text, Encoding? encoding = null)
        {
            if (string.IsNullOrEmpty(text))
                return 0;

            encoding ??= Encoding.UTF8;

            return Compute64(encoding.GetBytes(text));
        }

        /// <summary>
        /// Eight uppercase hex digits, zero-padded, so 26 becomes "0000001A" and every CRC-32
        /// string has the same length.
        /// </summary>
        public static string Crc32ToHexString(this uint value)
            => value.ToString("X8");

        /// <summary>
        /// Sixteen zero-padded uppercase hex digits, the full width of a CRC-64.
        /// </summary>
        public static string Crc64ToHexString(this ulong value)
        => value.ToString("X16");

        /// <summary>
        /// A null container, null list or empty list gives 0. A non-empty list starts from seed 17,
        /// so products whose hashes XOR to zero give 17, not 0.
        /// </summary>
        public static uint GetHashCrc32(this INSTALLED_PRODUCTS products)
        {
            if (products == null || products.Items == null || products.Items.Count == 0) return 0;

            uint hash = 17;

            foreach (var product in products.Items)
            {
                // Two products with equal hashes cancel, so a list holding the same product twice
                // yields 17.
                hash ^= product.GetHashCrc32();
            }

            return hash;
        }

        /// <summary>
        /// Most fields count only when non-empty, true or non-zero, so an unset value adds nothing.
        /// </summary>
        public static uint GetHashCrc32(this INSTALLED_PRODUCT product)
        {
            if (product == null) return 0;

            uint hash = 17;

            // Values are XORed without their field names. If ProductCode and UpgradeCode hold the
            // same text, their equal CRCs cancel and neither affects the hash.
            if (product.ProductCode.Length > 0) hash ^= Compute32(product.ProductCode);
            if (product.UpgradeCode.Length > 0) hash ^= Compute32(product.UpgradeCode);
            if (product.PackageCode.Length > 0) hash ^= Compute32(product.PackageCode);
            if (product.ProductName.Length > 0) hash ^= Compute32(product.ProductName);
            if (product.ProductVersion.Length > 0) hash ^= Compute32(product.ProductVersion);

            // IsX64 is hashed whatever its value. BitConverter turns a bool into one byte, 0 or 1,
            // so false still adds the CRC of a single zero byte. The later flags count only when
            // true.
            hash ^= Compute32(BitConverter.GetBytes(product.IsX64));

            // The date enters through its ToString text, so the hash follows whatever that text
            // contains.
            if (product.InstallDate != null) hash ^= Compute32(product.InstallDate.ToString());
            // BitConverter writes numbers in the machine's byte order, so these contributions
            // match only between machines of the same endianness.
            if (product.Language != 0) hash ^= Compute32(BitConverter.GetBytes(product.Language));
            if (product.InstallLocation.Length > 0) hash ^= Compute32(product.InstallLocation);
            if (product.InstallSource.Length > 0) hash ^= Compute32(product.InstallSource);
            if (product.LocalPackage.Length > 0) hash ^= Compute32(product.LocalPackage);
            if (product.IsWelletecProduct) hash ^= Compute32(BitConverter.GetBytes(product.IsWelletecProduct));
            if (product.IsWelletecComplexProduct) hash ^= Compute32(BitConverter.GetBytes(product.IsWelletecComplexProduct));
            if (product.ManagedBy.Length > 0) hash ^= Compute32(product.ManagedBy);
            // The enum is cast to int so it hashes as four bytes.
            if (product.Installer != 0) hash ^= Compute32(BitConverter.GetBytes((int)product.Installer));
            if (product.QuietUninstall) hash ^= Compute32(BitConverter.GetBytes(product.QuietUninstall));
            if (product.InstallForUser.Length > 0) hash ^= Compute32(product.InstallForUser);
            if (product.RegistryPath.Length > 0) hash ^= Compute32(product.RegistryPath);
            if (product.KeyId != 0) hash ^= Compute32(BitConverter.GetBytes(product.KeyId));

            // Both sub-hashes return 1 for an empty list. An empty patch list on its own therefore
            // flips the lowest bit of the product hash, while empty patch and feature lists
            // together cancel out.
            if (product.Patches != null) hash ^= GetPatchesHashCod32(product.Patches);
            if (product.Features != null) hash ^= GetFeayuresHashCod32(product.Features);

            return hash;
        }

        /// <summary>
        /// Every field of every feature is XORed into one value with no boundary between items, so
        /// moving a name from one feature to another leaves the result unchanged.
        /// </summary>
        private static uint GetFeayuresHashCod32(INSTALLED_FEATURES features)
        {
            uint hash = 1;

            foreach(var item in features.Items)
            {
                if (item.Name.Length > 0) hash ^= Compute32(item.Name);
                if (item.Display.Length > 0) hash ^= Compute32(item.Display);
                if (item.ParentName.Length > 0) hash ^= Compute32(item.ParentName);
                if (item.State != 0) hash ^= Compute32(BitConverter.GetBytes((int)item.State));
                if (item.KeyId != 0) hash ^= Compute32(BitConverter.GetBytes(item.KeyId));
            }

            return hash;
        }

        /// <summary>
        /// Uses the same scheme as the feature hash, with seed 1 and every set field of every patch
        /// XORed in.
        /// </summary>
        private static uint GetPatchesHashCod32(INSTALLED_PATCHES patches)
        {
            uint hash = 1;

            foreach (var item in patches.Items)
            {
                if (item.PatchCode.Length > 0) hash ^= Compute32(item.PatchCode);
                if (item.DisplayName.Length > 0) hash ^= Compute32(item.DisplayName);
                if (item.InstallDate != null) hash ^= Compute32(item.InstallDate.ToString());
                if (item.LocalPackage.Length > 0) hash ^= Compute32(item.LocalPackage);
                if (item.State != 0) hash ^= Compute32(BitConverter.GetBytes((int)item.State));
                if (item.IsObsoleted) hash ^= Compute32(BitConverter.GetBytes(item.IsObsoleted));
                if (item.IsSuperseded) hash ^= Compute32(BitConverter.GetBytes(item.IsSuperseded));
                if (item.KeyId != 0) hash ^= Compute32(BitConverter.GetBytes(item.KeyId));
            }

            return hash;
        }

        /// <summary>
        /// 64-bit counterpart of the collection hash, with the same rule of 0 for empty input and
        /// seed 17 otherwise.
        /// </summary>
        public static ulong GetHashCrc64(this INSTALLED_PRODUCTS products)
        {
            if (products == null || products.Items == null || products.Items.Count == 0) return 0;

            ulong hash = 17;

            foreach (var product in products.Items)
            {
                hash ^= product.GetHashCrc64();
            }

            return hash;
        }

        /// <summary>
        /// Mirrors the 32-bit product hash field for field, so a field added to or dropped from one
        /// should be matched in the other.
        /// </summary>
        public static ulong GetHashCrc64(this INSTALLED_PRODUCT product)
        {
            if (product == null) return 0;

            ulong hash = 17;

            if (product.ProductCode.Length > 0) hash ^= Compute64(product.ProductCode);
            if (product.UpgradeCode.Length > 0) hash ^= Compute64(product.UpgradeCode);
            if (product.PackageCode.Length > 0) hash ^= Compute64(product.PackageCode);
            if (product.ProductName.Length > 0) hash ^= Compute64(product.ProductName);
            if (product.ProductVersion.Length > 0) hash ^= Compute64(product.ProductVersion);

            // As in the 32-bit path, IsX64 contributes even when false.
            hash ^= Compute64(BitConverter.GetBytes(product.IsX64));

            if (product.InstallDate != null) hash ^= Compute64(product.InstallDate.ToString());
            if (product.Language != 0) hash ^= Compute64(BitConverter.GetBytes(product.Language));
            if (product.InstallLocation.Length > 0) hash ^= Compute64(product.InstallLocation);
            if (product.InstallSource.Length > 0) hash ^= Compute64(product.InstallSource);
            if (product.LocalPackage.Length > 0) hash ^= Compute64(product.LocalPackage);
            if (product.IsWelletecProduct) hash ^= Compute64(BitConverter.GetBytes(product.IsWelletecProduct));
            if (product.IsWelletecComplexProduct) hash ^= Compute64(BitConverter.GetBytes(product.IsWelletecComplexProduct));
            if (product.ManagedBy.Length > 0) hash ^= Compute64(product.ManagedBy);
            if (product.Installer != 0) hash ^= Compute64(BitConverter.GetBytes((int)product.Installer));
            if (product.QuietUninstall) hash ^= Compute64(BitConverter.GetBytes(product.QuietUninstall));
            if (product.InstallForUser.Length > 0) hash ^= Compute64(product.InstallForUser);
            if (product.RegistryPath.Length > 0) hash ^= Compute64(product.RegistryPath);
            if (product.KeyId != 0) hash ^= Compute64(BitConverter.GetBytes(product.KeyId));

            if (product.Patches != null) hash ^= GetPatchesHashCod64(product.Patches);
            if (product.Features != null) hash ^= GetFeayuresHashCod64(product.Features);

            return hash;
        }

        /// <summary>
        /// 64-bit counterpart of the feature hash, also seeded with 1.
        /// </summary>
        private static ulong GetFeayuresHashCod64(INSTALLED_FEATURES features)
        {
            ulong hash = 1;

            foreach (var item in features.Items)
            {
                if (item.Name.Length > 0) hash ^= Compute64(item.Name);
                if (item.Display.Length > 0) hash ^= Compute64(item.Display);
                if (item.ParentName.Length > 0) hash ^= Compute64(item.ParentName);
                if (item.State != 0) hash ^= Compute64(BitConverter.GetBytes((int)item.State));
                if (item.KeyId != 0) hash ^= Compute64(BitConverter.GetBytes(item.KeyId));
            }

            return hash;
        }

        /// <summary>
        /// 64-bit counterpart of the patch hash, also seeded with 1.
        /// </summary>
        private static ulong GetPatchesHashCod64(INSTALLED_PATCHES patches)
        {
            ulong hash = 1;

            foreach (var item in patches.Items)
            {
                if (item.PatchCode.Length > 0) hash ^= Compute64(item.PatchCode);
                if (item.DisplayName.Length > 0) hash ^= Compute64(item.DisplayName);
                if (item.InstallDate != null) hash ^= Compute64(item.InstallDate.ToString());
                if (item.LocalPackage.Length > 0) hash ^= Compute64(item.LocalPackage);
                if (item.State != 0) hash ^= Compute64(BitConverter.GetBytes((int)item.State));
                if (item.IsObsoleted) hash ^= Compute64(BitConverter.GetBytes(item.IsObsoleted));
                if (item.IsSuperseded) hash ^= Compute64(BitConverter.GetBytes(item.IsSuperseded));
                if (item.KeyId != 0) hash ^= Compute64(BitConverter.GetBytes(item.KeyId));
            }

            return hash;
        }
    }
}

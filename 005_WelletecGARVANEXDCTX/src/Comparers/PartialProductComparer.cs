/*
 * Decides whether two installed-product records match by comparing only their code, name, version
 * and install-for-user strings, and hashes the same four fields so that equal records also hash
 * equal. Features and patches play no part in Equals or GetHashCode. Private helpers compare and
 * hash feature and patch collections element by element. PatchesEquals pairs patches by patch code
 * and hands each pair to the public PatchEquals for a field-by-field check.
 */
using Welletec.GARVANEX.Grpc;
using Google.Protobuf.WellKnownTypes;

namespace Welletec.GARVANEX.DCTX.Comparers
{
    public class PartialProductComparer : IEqualityComparer<INSTALLED_PRODUCT>
    {

        public bool Equals(INSTALLED_PRODUCT? x, INSTALLED_PRODUCT? y)
        {
            // Проверка на null
            if (x is null && y is null) return true;
            if (x is null || y is null) return false;

            // Сравнение основных полей
            if (x.ProductCode != y.ProductCode) return false;
            // String != is ordinal and case-sensitive, so values such as "1.0" and "1.0 " count as
            // different.
            if (x.ProductName != y.ProductName) return false;
            if (x.ProductVersion != y.ProductVersion) return false;
            if (x.InstallForUser != y.InstallForUser) return false;

            // Если все поля равны, то объекты равны
            return true;
        }

        /// <summary>
        /// Counts must match, then each feature in x must find a feature in y with the same name,
        /// display text, parent, state and key id. Matching is not one-to-one, so x = {A, A} and y
        /// = {A, B} compare equal because both A entries find the same A.
        /// </summary>
        private bool FeaturesEquals(INSTALLED_FEATURES x, INSTALLED_FEATURES y)
        {
            // Проверка на null
            if (x is null && y is null) return true;
            if (x is null || y is null) return false;

            // Проверка на количество элементов
            if (x.Items.Count != y.Items.Count) return false;

            // Сравнение каждого элемента в коллекции
            foreach (var itemX in x.Items)
            {
                bool found = false;
                foreach (var itemY in y.Items)
                {
                    if (itemX.Name.Equals(itemY.Name)
                        && itemX.Display.Equals(itemY.Display)
                        && itemX.ParentName.Equals(itemY.ParentName)
                        && itemX.State == itemY.State
                        && itemX.KeyId == itemY.KeyId)
                    {
                        found = true;
                        break;
                    }
                }
                // One unmatched feature ends the comparison with false.
                if (!found) return false;
            }

            return true;
        }


        public int GetHashCode(INSTALLED_PRODUCT obj)
        {
            if (obj is null)
            {
                return 0;
            };

            unchecked // Disable overflow checking for this block
            {
                // Starting at 17, each non-empty field is XORed in, so a product whose four fields
                // are all empty hashes to 17. XOR ignores which field a value came from, so
                // swapping code and name gives the same hash, and Equals then tells the two apart.
                int hash = 17; // Base prime number for hash code calculation

                if (obj.ProductCode.Length != 0) hash ^= obj.ProductCode.GetHashCode();
                if (obj.ProductName.Length != 0) hash ^= obj.ProductName.GetHashCode();
                if (obj.ProductVersion.Length != 0) hash ^= obj.ProductVersion.GetHashCode();
                if (obj.InstallForUser.Length != 0) hash ^= obj.InstallForUser.GetHashCode();

                return hash;
            }
        }

        /// <summary>
        /// Starts at 1 and XORs in every non-default field of each feature. Because XOR cancels
        /// pairs, two identical features leave the hash as if neither were present, and feature
        /// order never changes the result.
        /// </summary>
        private int GetFeayuresHashCod(INSTALLED_FEATURES features)
        {
            unchecked
            {
                int hash = 1;
                foreach (INSTALLED_FEATURE feature in features.Items)
                {
                    if (feature.Name.Length != 0) hash ^= feature.Name.GetHashCode();
                    if (feature.Display.Length != 0) hash ^= feature.Display.GetHashCode();
                    if (feature.ParentName.Length != 0) hash ^= feature.ParentName.GetHashCode();
                    if (feature.State != default(InstallState)) hash ^= feature.State.GetHashCode();
                    if (feature.KeyId != 0) hash ^= feature.KeyId.GetHashCode();
                }
                return hash;
            }
        }

        /// <summary>
        /// Works like the feature hash. It skips empty strings, a null install date, the Applied
        /// state, false flags and a zero key id, so a patch holding only those values adds nothing.
        /// </summary>
        private int GetPatchesHashCod(INSTALLED_PATCHES patches)
        {
            unchecked
            {
                int hash = 1;
                foreach (INSTALLED_PATCH patch in patches.Items)
                {
                    if (patch.PatchCode.Length != 0) hash ^= patch.PatchCode.GetHashCode();
                    if (patch.DisplayName.Length != 0) hash ^= patch.DisplayName.GetHashCode();
                    if (patch.InstallDate != null) hash ^= patch.InstallDate.GetHashCode();
                    if (patch.LocalPackage.Length != 0) hash ^= patch.LocalPackage.GetHashCode();
                    if (patch.State != PatchStates.Applied) hash ^= patch.State.GetHashCode();
                    if (patch.IsObsoleted) hash ^= patch.IsObsoleted.GetHashCode();
                    if (patch.IsSuperseded) hash ^= patch.IsSuperseded.GetHashCode();
                    if (patch.KeyId != 0) hash ^= patch.KeyId.GetHashCode();
                }
                return hash;
            }
        }

        /// <summary>
        /// After the counts match, only patches in x and y that share a patch code are compared
        /// through PatchEquals. A patch in x with no same-code partner in y does not by itself
        /// return false.
        /// </summary>
        private bool PatchesEquals(INSTALLED_PATCHES x, INSTALLED_PATCHES y)
        {
            // Проверка на null
            if (x is null && y is null) return true;
            if (x is null || y is null) return false;

            // Проверка на количество элементов
            if (x.Items.Count != y.Items.Count) return false;

            // Сравнение каждого патча в коллекции
            foreach (var itemX in x.Items)
            {
                foreach (var itemY in y.Items)
                {
                    if (itemX.PatchCode == itemY.PatchCode)
                    {
                        if (!PatchEquals(itemX, itemY))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        public bool PatchEquals(INSTALLED_PATCH x, INSTALLED_PATCH y)
        {
            // Проверка на null
            if (x is null && y is null) return true;
            if (x is null || y is null) return false;

            // Сравнение полей патча
            if (x.PatchCode != y.PatchCode) return false;
            if (x.DisplayName != y.DisplayName) return false;
            // InstallDate is a protobuf Timestamp, whose Equals compares seconds and nanos by
            // value.
            if (!x.InstallDate.Equals(y.InstallDate))
                return false;
            if (x.LocalPackage != y.LocalPackage) return false;
            if (x.State != y.State) return false;
            if (x.IsObsoleted != y.IsObsoleted) return false;
            if (x.IsSuperseded != y.IsSuperseded) return false;
            if (x.KeyId != y.KeyId) return false;

            return true;
        }
    }
}

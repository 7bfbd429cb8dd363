/*
 * Equality comparers for INSTALLED_PRODUCT and INSTALLED_PATCH, suited to hash-based
 * deduplication. Products match on name and version ignoring case, plus an exact InstallForUser,
 * and the hash is built from the same lowercased values so equal products hash alike. Patches
 * match only on an equal, non-zero Hash, so two patches with Hash 0 are never treated as
 * duplicates.
 */
using Welletec.GARVANEX.Grpc;

using System.Collections.Generic;

namespace Welletec.GARVANEX.DCTX.Collectors.Windows
{
    public class INSTALLED_PRODUCT_COMPARER : IEqualityComparer<INSTALLED_PRODUCT>
    {
        public bool Equals(INSTALLED_PRODUCT? x, INSTALLED_PRODUCT? y)
        {
            return x.ProductName.ToLower().Equals(y.ProductName.ToLower()) &&
                x.ProductVersion.ToLower().Equals(y.ProductVersion.ToLower()) &&
                x.InstallForUser.Equals(y.InstallForUser);
        }

        public int GetHashCode(INSTALLED_PRODUCT x)
        {
            return (x.ProductName.ToLower() + x.ProductVersion.ToLower() + x.InstallForUser).GetHashCode();
        }
    }
    public class INSTALLED_PATCH_COMPARER : IEqualityComparer<INSTALLED_PATCH>
    {
        public bool Equals(INSTALLED_PATCH? x, INSTALLED_PATCH? y)
        {
            return ((x.Hash != 0) && (x.Hash == y.Hash));
        }

        public int GetHashCode(INSTALLED_PATCH p)
        {
            return p.Hash.GetHashCode();
        }
    }

}

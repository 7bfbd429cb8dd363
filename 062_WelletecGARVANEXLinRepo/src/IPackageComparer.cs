using System.Collections.Generic;

namespace Welletec.GARVANEX.LinRepo
{
    /// <summary>
    /// Equal means same Name, Version and Architecture; other package data is ignored.
    /// </summary>
    public class IPackageComparer : IEqualityComparer<IPackage>
    {
        public bool Equals(IPackage package1, IPackage package2)
        {
            if (ReferenceEquals(package1, package2))
            {
                return true;
            }
            if (package1 is null || package2 is null)
            {
                return false;
            }

            // Ordinal, case-sensitive string comparison; two null fields count as equal.
            return package1.Name == package2.Name && package1.Version == package2.Version && package1.Architecture == package2.Architecture;
        }

        /// <summary>
        /// XOR ignores field order: Name "a", Version "b" hashes like Name "b", Version "a"; Equals
        /// still separates them.
        /// </summary>
        public int GetHashCode(IPackage package)
        {
            if (package is null)
            {
                return 0;
            }

            //Get hash code for the Name field if it is not null.
            int hashProductName = string.IsNullOrEmpty(package.Name) ? 0 : package.Name.GetHashCode();

            //Get hash code for the Version field.
            int hashProductCode = string.IsNullOrEmpty(package.Version) ? 0 : package.Version.GetHashCode();

            //Get hash code for the Architecture field.
            int hashProductCodearch = string.IsNullOrEmpty(package.Architecture) ? 0 : package.Architecture.GetHashCode();

            //Calculate the hash code for the product.
            return hashProductName ^ hashProductCode ^ hashProductCodearch;
        }
    }
}

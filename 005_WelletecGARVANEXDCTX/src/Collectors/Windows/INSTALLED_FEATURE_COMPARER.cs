/*
 * Treats installed features as equal only when their nonzero Hash values match.
 */
namespace Welletec.GARVANEX.DCTX.Collectors.Windows
{
    using Welletec.GARVANEX.Grpc;
    using System.Collections.Generic;
    public class INSTALLED_FEATURE_COMPARER : IEqualityComparer<INSTALLED_FEATURE>
    {
        public bool Equals(INSTALLED_FEATURE x, INSTALLED_FEATURE y)
        {
            // A zero Hash matches nothing, not even the same object, so unhashed features never
            // collapse together.
            return x.Hash != 0 && x.Hash == y.Hash;
        }
        public int GetHashCode(INSTALLED_FEATURE p)
        {
            return p.Hash.GetHashCode();
        }        
    }
}

/*
 * Holds license-wide numbers and vendor details plus a product list; ProductsCount is stored
 * separately from Products, and the list is null until assigned.
 */
using System.Collections.Generic;

namespace Welletec.Guardant
{
    public class LicenseInfo
    {
        public long CurrentUpdate { get; set; }

        public long Flags { get; set; }

        public long FreeMemory { get; set; }

        public long LicenseId { get; set; }

        public long VendorPublicCode { get; set; }

        public long ProductsCount { get; set; }

        public string VendorCompanyName { get; set; }

        public string CustomerEmail { get; set; }

        public List<Product> Products { get; set; }
    }
}

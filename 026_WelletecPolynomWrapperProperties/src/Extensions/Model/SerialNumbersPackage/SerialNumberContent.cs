/*
 * Immutable value that bundles a reference, a catalog and a group, all set once by the constructor
 * and read-only afterwards; no check is made that they belong together.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage
{
    public readonly struct SerialNumberContent
    {
        public IReference Reference { get; }
        public IBaseCatalog Catalog { get; }
        public IBaseGroup Group { get; }

        public SerialNumberContent(IReference reference, IBaseCatalog catalog, IBaseGroup group)
        {
            Reference = reference;
            Catalog = catalog;
            Group = group;
        }
    }
}

using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Exceptions
{
    /// <summary>
    /// Error in the catalogization of an object (its place in catalogs and groups).
    /// </summary>
    public class CatalogizationException : WrappersException
    {
        public CatalogizationException(string message) : base(Wrapper.Common.StringResources.CatalogizationExceptionPrefix + message)
        {
        }
    }
}

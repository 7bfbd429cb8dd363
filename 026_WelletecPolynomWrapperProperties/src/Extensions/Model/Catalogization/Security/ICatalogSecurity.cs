namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    /// <summary>
    /// Runtime security of a catalog (see <see cref="CatalogSecurity"/>).
    /// </summary>
    public interface ICatalogSecurity : IStructureSecurity
    {
    }
}

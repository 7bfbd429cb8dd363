namespace Welletec.Polynom.Api
{
    public interface IPropDefCatalog : IBaseCatalog, IPropDefGroupOwner, IBaseGroupOwner
    {
    }
}

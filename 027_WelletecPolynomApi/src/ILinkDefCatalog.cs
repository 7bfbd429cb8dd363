namespace Welletec.Polynom.Api
{
    public interface ILinkDefCatalog : IBaseCatalog, ILinkDefGroupOwner, IBaseGroupOwner
    {
    }
}

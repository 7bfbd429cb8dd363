namespace Welletec.Polynom.Api
{
    public interface IStructureItem : IApiObject
    {
    }
}

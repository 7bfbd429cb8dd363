namespace Welletec.Polynom.Api
{
    public interface IBaseCatalog : IApiObject, ILocateableApiObject, IAbleToHaveId, IAbleToHaveName
    {
    }
}

namespace Welletec.Polynom.Api
{
    public interface IAbleToBeRecent : IApiObject
    {
    }
}

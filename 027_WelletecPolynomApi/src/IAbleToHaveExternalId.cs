namespace Welletec.Polynom.Api
{
    public interface IAbleToHaveExternalId : IApiObject
    {
    }
}

namespace Welletec.Polynom.Api
{
    public interface IAbleToHaveUniqueId : IApiObject
    {
    }
}

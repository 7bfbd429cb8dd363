namespace Welletec.Polynom.Api
{
    public interface IAbleToHaveDescription : IApiObject
    {
    }
}

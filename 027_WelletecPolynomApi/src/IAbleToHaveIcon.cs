namespace Welletec.Polynom.Api
{
    public interface IAbleToHaveIcon : IApiObject
    {
    }
}

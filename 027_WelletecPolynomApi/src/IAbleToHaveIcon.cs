namespace Welletec.Polynom.Api
{
    public interface IAbleToHaveIcon : IApiObject
    {
        int IconCode { get; set; }
    }
}

namespace Welletec.Polynom.Api
{
    public interface IAbleToBeFavorite : IApiObject
    {
    }
}

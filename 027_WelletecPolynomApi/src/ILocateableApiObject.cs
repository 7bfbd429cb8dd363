namespace Welletec.Polynom.Api
{
    public interface ILocateableApiObject : IApiObject
    {
        string GetDefaultLocation();
    }
}

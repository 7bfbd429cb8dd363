namespace Welletec.Polynom.Api
{
    public interface IOwnedDocument : IApiObject
    {
    }
}

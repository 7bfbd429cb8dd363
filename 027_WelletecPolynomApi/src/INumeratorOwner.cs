namespace Welletec.Polynom.Api
{
    public interface INumeratorOwner : IApiObject
    {
    }
}

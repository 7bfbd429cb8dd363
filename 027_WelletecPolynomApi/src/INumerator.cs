namespace Welletec.Polynom.Api
{
    public interface INumerator : IApiObject
    {
    }
}

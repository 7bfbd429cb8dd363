namespace Welletec.Polynom.Api
{
    public interface IFullTextIndex : IApiObject
    {
    }
}

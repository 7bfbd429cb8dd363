namespace Welletec.Polynom.Api
{
    public interface ILinkable : IApiObject
    {
    }
}

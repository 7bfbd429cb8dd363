namespace Welletec.Polynom.Api
{
    public interface ILinkDefGroupOwner : IApiObject
    {
    }
}

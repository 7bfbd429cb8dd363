namespace Welletec.Polynom.Api
{
    public interface IAccountableSecurityElementsContainerOwner : IApiObject
    {
    }
}

namespace Welletec.Polynom.Api
{
    public interface IAccountableSecurityElementsContainer : IApiObject
    {
    }
}

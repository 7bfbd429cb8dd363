namespace Welletec.Polynom.Api
{
    public interface ILicense : IApiObject
    {
    }
}

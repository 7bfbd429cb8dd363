namespace Welletec.Polynom.Api
{
    public interface IFullMetaInformation : IApiObject
    {
    }
}

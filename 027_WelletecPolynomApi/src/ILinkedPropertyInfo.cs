namespace Welletec.Polynom.Api
{
    public interface ILinkedPropertyInfo : IApiObject
    {
    }
}

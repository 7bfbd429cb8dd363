namespace Welletec.Polynom.Api
{
    public interface IToastPublisher : IApiObject
    {
    }
}

namespace Welletec.Polynom.Api
{
    public interface INotificationSystem : IApiObject
    {
    }
}

namespace Welletec.Polynom.Api
{
    public interface IMailNotificationSystem : IApiObject
    {
    }
}

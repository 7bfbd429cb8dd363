namespace Welletec.Polynom.Api
{
    public interface IGroupOwner : IApiObject
    {
    }
}

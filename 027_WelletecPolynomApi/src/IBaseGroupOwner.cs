namespace Welletec.Polynom.Api
{
    public interface IBaseGroupOwner : IApiObject
    {
    }
}

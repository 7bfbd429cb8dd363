namespace Welletec.Polynom.Api
{
    public interface IBusinessProcessContext : IApiObject
    {
    }
}

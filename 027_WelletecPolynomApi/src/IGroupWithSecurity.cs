namespace Welletec.Polynom.Api
{
    public interface IGroupWithSecurity : IApiObject
    {
    }
}

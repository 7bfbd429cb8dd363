namespace Welletec.Polynom.Api
{
    public interface IAdditionalUserOptions : IApiObject
    {
    }
}

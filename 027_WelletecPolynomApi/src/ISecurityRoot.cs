namespace Welletec.Polynom.Api
{
    public interface ISecurityRoot : IApiObject, IAbleToHaveDescription
    {
    }
}

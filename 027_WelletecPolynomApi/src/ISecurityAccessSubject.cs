namespace Welletec.Polynom.Api
{
    public interface ISecurityAccessSubject : ISecurityElement, IAbleToHaveId
    {
    }
}

namespace Welletec.Polynom.Api
{
    public interface IPosition : ISecurityElement, IAbleToHaveChangeableName, IAbleToHaveName, IDeleteableApiObject, IAbleToHaveId
    {
    }
}

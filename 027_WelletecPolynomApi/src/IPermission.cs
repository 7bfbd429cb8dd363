namespace Welletec.Polynom.Api
{
    public interface IPermission : IApiObject, IAbleToHaveChangeableName, IAbleToHaveName, IAbleToHaveDescription, ICodeableApiObject, IDeleteableApiObject, IAbleToHaveId
    {
    }
}

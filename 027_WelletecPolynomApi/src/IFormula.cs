namespace Welletec.Polynom.Api
{
    public interface IFormula : IApiObject, IDeleteableApiObject, ICodeableApiObject, IBaseGroupMember, IAbleToHaveChangeableName, IAbleToHaveName, IAbleToHaveDescription, IAbleToHaveId
    {
    }
}

namespace Welletec.Polynom.Api
{
    public interface IFormulaParameter : IApiObject, IAbleToHaveChangeableName, IAbleToHaveName, IDeleteableApiObject, IAbleToHaveId
    {
    }
}

namespace Welletec.Polynom.Api
{
    public interface ILinkDefinitionEnd : IApiObject, ICodeableApiObject, IAbsoluteCodeableApiObject, IAbleToHaveChangeableName, IAbleToHaveName, IAbleToHaveDescription, IAbleToHaveId
    {
    }
}

namespace Welletec.Polynom.Api
{
    public interface ILinkDefinition : IApiObject, IDeleteableApiObject, ICodeableApiObject, IAbsoluteCodeableApiObject, IBaseGroupMember, IAbleToHaveName, IAbleToHaveDescription, IConceptAppointer, IAbleToHaveId
    {
    }
}

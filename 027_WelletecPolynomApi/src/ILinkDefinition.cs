namespace Welletec.Polynom.Api
{
    public interface ILinkDefinition : IApiObject, IDeleteableApiObject, ICodeableApiObject, IAbsoluteCodeableApiObject, IBaseGroupMember, IAbleToHaveName, IAbleToHaveDescription, IConceptAppointer, IAbleToHaveId
    {
        ILinkDefinitionEnd Source { get; }

        ILinkDefinitionEnd Destination { get; }

        LinkDefinitionDirection Direction { get; set; }

        bool UseForFiltering { get; set; }

        IApiReadOnlyCollection<IComparingConditionDefinition> ComparingConditionDefinitions { get; }

        IComparingConditionDefinition CreateComparingConditionDefinition(string name, string code, bool isMandatory);
    }
}

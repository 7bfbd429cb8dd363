namespace Welletec.Polynom.Api
{
    public interface IUserTaskDefinition : IBusinessProcessItemDefinition, IAbleToHaveName, IBusinessProcessItemDefinitionWithInputCommand
    {
    }
}

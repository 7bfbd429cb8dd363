namespace Welletec.Polynom.Api
{
    public interface IFinishEventDefinition : IBusinessProcessItemDefinition, IBusinessProcessItemDefinitionWithInputCommand
    {
    }
}

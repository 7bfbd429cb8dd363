namespace Welletec.Polynom.Api
{
    public interface IStartEventDefinition : IBusinessProcessItemDefinition
    {
    }
}

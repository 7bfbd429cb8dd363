namespace Welletec.Polynom.Api
{
    public interface IGatewayDefinition : IBusinessProcessItemDefinition
    {
    }
}

namespace Welletec.Polynom.Api
{
    public interface IGuidPropertyDefinition : IPropertyDefinition
    {
    }
}

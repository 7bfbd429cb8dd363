namespace Welletec.Polynom.Api
{
    public interface IOpticPropertyDefinition : IPropertyDefinition
    {
    }
}

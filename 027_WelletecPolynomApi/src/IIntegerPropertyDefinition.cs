namespace Welletec.Polynom.Api
{
    public interface IIntegerPropertyDefinition : IPropertyDefinition
    {
    }
}

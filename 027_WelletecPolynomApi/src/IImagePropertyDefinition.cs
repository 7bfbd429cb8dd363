namespace Welletec.Polynom.Api
{
    public interface IImagePropertyDefinition : IPropertyDefinition
    {
    }
}

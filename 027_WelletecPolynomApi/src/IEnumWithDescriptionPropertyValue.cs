namespace Welletec.Polynom.Api
{
    public interface IEnumWithDescriptionPropertyValue : IPropertyValue, IEnumWithDescriptionPropertyValueData
    {
    }
}

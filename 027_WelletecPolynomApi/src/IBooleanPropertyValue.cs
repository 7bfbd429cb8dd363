namespace Welletec.Polynom.Api
{
    public interface IBooleanPropertyValue : IPropertyValue, IBooleanPropertyValueData
    {
    }
}

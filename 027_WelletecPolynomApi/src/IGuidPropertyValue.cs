namespace Welletec.Polynom.Api
{
    public interface IGuidPropertyValue : IPropertyValue, IGuidPropertyValueData
    {
    }
}

namespace Welletec.Polynom.Api
{
    public interface IRtfPropertyValue : IPropertyValue, IRtfPropertyValueData
    {
    }
}

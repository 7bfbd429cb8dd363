namespace Welletec.Polynom.Api
{
    public interface IColorPropertyValue : IPropertyValue, IColorPropertyValueData
    {
    }
}

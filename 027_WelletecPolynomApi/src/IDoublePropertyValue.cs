namespace Welletec.Polynom.Api
{
    public interface IDoublePropertyValue : IPropertyValue, IDoublePropertyValueData
    {
    }
}

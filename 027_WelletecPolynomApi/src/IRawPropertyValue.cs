namespace Welletec.Polynom.Api
{
    public interface IRawPropertyValue : IPropertyValue, IRawPropertyValueData
    {
    }
}

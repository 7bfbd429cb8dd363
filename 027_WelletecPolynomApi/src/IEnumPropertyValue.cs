namespace Welletec.Polynom.Api
{
    public interface IEnumPropertyValue : IPropertyValue, IEnumPropertyValueData
    {
    }
}

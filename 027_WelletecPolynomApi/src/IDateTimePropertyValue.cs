namespace Welletec.Polynom.Api
{
    public interface IDateTimePropertyValue : IPropertyValue, IDateTimePropertyValueData
    {
    }
}

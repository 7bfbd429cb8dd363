namespace Welletec.Polynom.Api
{
    public interface IIntegerPropertyValue : IPropertyValue, IIntegerPropertyValueData
    {
    }
}

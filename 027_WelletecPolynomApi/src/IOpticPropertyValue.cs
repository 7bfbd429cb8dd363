namespace Welletec.Polynom.Api
{
    public interface IOpticPropertyValue : IPropertyValue, IOpticPropertyValueData
    {
    }
}

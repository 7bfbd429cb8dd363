namespace Welletec.Polynom.Api
{
    public interface ISetPropertyValue : IPropertyValue, ISetPropertyValueData
    {
    }
}

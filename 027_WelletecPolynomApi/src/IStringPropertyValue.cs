namespace Welletec.Polynom.Api
{
    public interface IStringPropertyValue : IPropertyValue, IStringPropertyValueData
    {
    }
}

namespace Welletec.Polynom.Api
{
    public interface IGuidPropertyValueData : IPropertyValueData, Common.Values.Guid.IGuidValue
    {
    }
}

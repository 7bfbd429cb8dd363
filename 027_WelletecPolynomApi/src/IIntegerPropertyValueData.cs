namespace Welletec.Polynom.Api
{
    public interface IIntegerPropertyValueData : IPropertyValueData, Common.Values.Integer.IIntegerValue
    {
    }
}

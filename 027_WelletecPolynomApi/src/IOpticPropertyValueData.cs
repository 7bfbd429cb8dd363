namespace Welletec.Polynom.Api
{
    public interface IOpticPropertyValueData : IPropertyValueData, Common.Values.Optic.IOpticValue
    {
    }
}

namespace Welletec.Polynom.Api
{
    public interface IImagePropertyValue : IRawPropertyValue, IImagePropertyValueData
    {
    }
}

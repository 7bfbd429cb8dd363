namespace Welletec.Polynom.Api
{
    public interface IImagePropertyValueData : IRawPropertyValueData
    {
    }
}

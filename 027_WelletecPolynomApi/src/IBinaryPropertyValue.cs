namespace Welletec.Polynom.Api
{
    public interface IBinaryPropertyValue : IRawPropertyValue, IBinaryPropertyValueData
    {
    }
}

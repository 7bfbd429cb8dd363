namespace Welletec.Polynom.Api
{
    public interface IBinaryPropertyValueData : IRawPropertyValueData
    {
    }
}

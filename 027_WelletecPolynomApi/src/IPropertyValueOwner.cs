namespace Welletec.Polynom.Api
{
    public interface IPropertyValueOwner : IApiObject
    {
    }
}

namespace Welletec.Polynom.Api
{
    public interface IPropertyQualifier : IApiObject
    {
    }
}

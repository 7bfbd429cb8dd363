namespace Welletec.Polynom.Api
{
    public interface IAbleToHaveElementFactoryLocation : IApiObject
    {
    }
}

namespace Welletec.Polynom.Api
{
    public interface IAbleToHaveClassId : IApiObject
    {
    }
}

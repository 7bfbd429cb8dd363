namespace Welletec.Polynom.Api
{
    public interface IOverlappedAppointedConcept : IApiObject
    {
    }
}

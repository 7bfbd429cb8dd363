namespace Welletec.Polynom.Api
{
    public interface ITicketConceptAppointer : IApiObject, IConceptAppointer, IAbleToHaveId
    {
    }
}

namespace Welletec.Polynom.Api
{
    public interface IAbleToHaveId : IApiObject
    {
        Guid Id { get; }
    }
}

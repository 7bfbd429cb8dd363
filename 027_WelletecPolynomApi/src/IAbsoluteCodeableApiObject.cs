namespace Welletec.Polynom.Api
{
    public interface IAbsoluteCodeableApiObject : IApiObject
    {
    }
}

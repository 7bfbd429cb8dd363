namespace Welletec.Polynom.Api
{
    public interface ILane : IApiObject
    {
    }
}

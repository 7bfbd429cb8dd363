namespace Welletec.Polynom.Api
{
    public interface IJoinPointsCount : IApiObject
    {
    }
}

namespace Welletec.Polynom.Api
{
    public interface ILaneDefinition : IApiObject
    {
    }
}

namespace Welletec.Polynom.Api
{
    public interface IAbleToHaveName : IApiObject
    {
        string Name { get; }
    }
}

namespace Welletec.Polynom.Api
{
    public interface IAbleToHaveChangeableName : IAbleToHaveName
    {
        new string Name { get; set; }
    }
}

namespace Welletec.Polynom.Api
{
    public interface IFormulaGroupOwner : IApiObject
    {
    }
}

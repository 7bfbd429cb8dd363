namespace Welletec.Polynom.Api
{
    public interface IFormulaAppointer : IApiObject
    {
    }
}

namespace Welletec.Polynom.Api
{
    public interface IFormulaTargetQualifier : IApiObject
    {
    }
}
